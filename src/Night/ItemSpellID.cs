/*
 * Numeric ID constants for spell items 407 to 415, each equal to its own number.
 */
namespace Night
{
    public abstract partial class ItemSpell
    {
        // 法術道具的 ID
        public const int ID_407 = 407;
        public const int ID_408 = 408;
        public const int ID_409 = 409;
        public const int ID_410 = 410;
        public const int ID_411 = 411;
        public const int ID_412 = 412;
        public const int ID_413 = 413;
        public const int ID_414 = 414;
        public const int ID_415 = 415;
    }
}
