// Stand-in for the anti-cheat library's ObscuredBool: a bool kept in a plain field, serializable,
// converting to and from bool.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool
    {
        private bool value;

        private ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool obscured) { return obscured.value; }

        public override string ToString() { return value.ToString(); }
    }
}
