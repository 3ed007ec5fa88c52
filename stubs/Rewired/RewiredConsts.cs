// Stand-in for the constants file that Rewired exports from the project's Input Manager (action ids by name).
namespace RewiredConsts
{
    public static class Action
    {
        public const int UIHorizontalAxis = 0;
        public const int UIVerticalAxis = 1;
        public const int UIChoose = 2;
        public const int UICancel = 3;
        public const int UIPlay = 4;
        public const int UIInspect = 5;
        public const int UIPauseMenu = 6;
        public const int UISettings = 7;
        public const int ShoulderLeft = 8;
        public const int ShoulderRight = 9;
        public const int UIDicePool = 10;
        public const int UIDrawPool = 11;
        public const int UIDiscard = 12;
        public const int UICorruptionMeter = 13;
        public const int UISentinels = 14;
        public const int UIMap = 15;
        public const int UIEndTurn = 16;
        public const int UIDice1 = 17;
        public const int UIDice2 = 18;
        public const int UIDice3 = 19;
        public const int UIDice4 = 20;
        public const int UIDice5 = 21;
        public const int UIDice6 = 22;
        public const int UIDice7 = 23;
        public const int UIDice8 = 24;
        public const int UIVirtues1 = 25;
        public const int UIVirtues2 = 26;
        public const int UIVirtues3 = 27;
        public const int UIVirtues4 = 28;
        public const int UIVirtues5 = 29;
        public const int UIVirtues6 = 30;
        public const int UIVirtues7 = 31;
    }
}
