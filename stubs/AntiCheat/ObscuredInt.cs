// Stand-in for the anti-cheat library's ObscuredInt: an int kept in a plain field (no in-memory
// hiding here), serializable, with the conversions and operators the game uses.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private int value;

        private ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt obscured) { return obscured.value; }

        public static ObscuredInt operator ++(ObscuredInt obscured) { return new ObscuredInt(obscured.value + 1); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }
}
