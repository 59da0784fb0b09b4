// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): each holds its
// value plainly (nothing is encoded here) and converts implicitly to and from the plain type, where the arithmetic happens.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[System.Serializable]
	public struct ObscuredInt
	{
		int value;
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt { value = value }; }
		public static implicit operator int(ObscuredInt obscured) { return obscured.value; }
		public override string ToString() { return value.ToString(); }
	}

	[System.Serializable]
	public struct ObscuredFloat
	{
		float value;
		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat { value = value }; }
		public static implicit operator float(ObscuredFloat obscured) { return obscured.value; }
		public override string ToString() { return value.ToString(); }
	}

	[System.Serializable]
	public struct ObscuredBool
	{
		bool value;
		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { value = value }; }
		public static implicit operator bool(ObscuredBool obscured) { return obscured.value; }
		public override string ToString() { return value.ToString(); }
	}

	[System.Serializable]
	public struct ObscuredVector3
	{
		Vector3 value;
		public static implicit operator ObscuredVector3(Vector3 value) { return new ObscuredVector3 { value = value }; }
		public static implicit operator Vector3(ObscuredVector3 obscured) { return obscured.value; }
		public override string ToString() { return value.ToString(); }
	}
}
