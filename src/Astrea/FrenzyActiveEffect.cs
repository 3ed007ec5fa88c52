/*
 * Cellarius effect with no behaviour of its own beyond the base Effect.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "FrenzyActiveEffect", menuName = "Data/Battle/Effects/Cellarius/FrenzyActive Effect")]
    public class FrenzyActiveEffect : Effect
    {

    }
}
