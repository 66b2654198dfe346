/*
 * Holds a map and level ID pair; Init zeroes both.
 */
namespace LevelSelect
{
    public class LevelParameter
    {
        public uint MapID;
        public uint LevelID;

        public LevelParameter()
        {
        }

        public void Init()
        {
            MapID = 0;
            LevelID = 0;
        }
    }
}
