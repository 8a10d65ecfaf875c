// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types: they hold their value plainly (nothing is encrypted).
namespace CodeStage.AntiCheat.ObscuredTypes {
	public struct ObscuredInt {
		readonly int value;

		ObscuredInt(int value) {
			this.value = value;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.value; }
		public override string ToString() { return value.ToString(); }
	}

	/// <summary>
	/// ToString here gives the type name; the toolkit's ObscuredFloat and ObscuredBool give their
	/// value.
	/// </summary>
	public struct ObscuredFloat {
		readonly float value;

		ObscuredFloat(float value) {
			this.value = value;
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.value; }
	}

	public struct ObscuredBool {
		readonly bool value;

		ObscuredBool(bool value) {
			this.value = value;
		}

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.value; }
	}
}
