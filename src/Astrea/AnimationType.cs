/// <summary>
/// Animations that the Astrean can have
/// </summary>
namespace Astrea
{
    /// <summary>
    /// Astrean animations
    /// </summary>
    public enum AnimationType
    {
        Starting,
        Idle,
        Attack,
        Skill,
        ReceiveDamage,
        Die,
        LoseHeart,
        /// <summary>
        /// From here on the values start at 8, so 7 is unused; stored numbers depend on these
        /// values.
        /// </summary>
        IdleHalfHP = 8,
        IdleAlmostDead,
        /// <summary>
        /// DieIdle is used as the looping pre-defeat pose.
        /// </summary>
        DieIdle,
        Open,
        Close,
        Critical,
        Dodge,
        Null,
        SkillIdle,
        IdleQuarterHP,
        Idle1, 
        Idle2,
        Idle3,
        Attack1,
        Attack2,
        Attack3,
        Skill1, 
        Skill2,
        Skill3
    }
}
