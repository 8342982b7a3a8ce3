// Stand-in for the anti-cheat library's ObscuredDecimal: a decimal kept in a plain field,
// serializable, converting to and from decimal.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredDecimal
    {
        private decimal value;

        private ObscuredDecimal(decimal value) { this.value = value; }

        public static implicit operator ObscuredDecimal(decimal value) { return new ObscuredDecimal(value); }
        public static implicit operator decimal(ObscuredDecimal obscured) { return obscured.value; }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }
}
