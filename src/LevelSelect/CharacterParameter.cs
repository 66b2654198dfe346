/*
 * Plain data holder for a character's level, name and energy figures.
 */
namespace LevelSelect
{
    public class CharacterParameter
    {
        public ushort Level;
        public string Name;
        public ushort Energy;
        public ushort EnergyMax;
        public ushort RemainingTime;

        public CharacterParameter()
        {
        }

        /// <summary>
        /// Resets every field to zero or empty for reuse.
        /// </summary>
        public void Init()
        {
            Level = 0;
            Name = string.Empty;
            Energy = 0;
            EnergyMax = 0;
            RemainingTime = 0;
        }
    }
}
