// Stand-in for UNET's NetworkWriter and NetworkReader (UnityEngine.Networking): they really pack and unpack values
// (little-endian; strings as UTF-8 with a length; ids and packed integers as 7-bit varints), so what the generated
// CallCmd/CallRpc code writes is what the InvokeCmd/InvokeRpc code reads back.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		readonly MemoryStream stream = new MemoryStream();
		readonly BinaryWriter writer;

		public NetworkWriter() { writer = new BinaryWriter(stream, Encoding.UTF8); }

		public byte[] ToArray() { writer.Flush(); return stream.ToArray(); }

		public void Write(bool value) { writer.Write(value); }
		public void Write(short value) { writer.Write(value); }
		public void Write(ushort value) { writer.Write(value); }
		public void Write(int value) { writer.Write(value); }
		public void Write(float value) { writer.Write(value); }
		public void Write(string value) { writer.Write(value ?? ""); }
		public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
		public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
		public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

		public void WritePackedUInt32(uint value) { WritePackedUInt64(value); }
		public void WritePackedUInt64(ulong value)
		{
			do
			{
				byte b = (byte)(value & 0x7F);
				value >>= 7;
				writer.Write(value == 0 ? b : (byte)(b | 0x80));
			}
			while (value != 0);
		}
	}

	public class NetworkReader
	{
		readonly BinaryReader reader;

		public NetworkReader(byte[] buffer) { reader = new BinaryReader(new MemoryStream(buffer, false), Encoding.UTF8); }

		public uint Position { get { return (uint)reader.BaseStream.Position; } }
		public int Length { get { return (int)reader.BaseStream.Length; } }

		public bool ReadBoolean() { return reader.ReadBoolean(); }
		public byte[] ReadBytes(int count)
		{
			if (Position + count > Length) throw new EndOfStreamException("ReadBytes out of range: " + count);
			return reader.ReadBytes(count);
		}
		internal short ReadInt16() { return reader.ReadInt16(); }
		internal ushort ReadUInt16() { return reader.ReadUInt16(); }
		public int ReadInt32() { return reader.ReadInt32(); }
		public float ReadSingle() { return reader.ReadSingle(); }
		public string ReadString() { return reader.ReadString(); }
		public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
		public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
		public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

		public uint ReadPackedUInt32() { return checked((uint)ReadPackedUInt64()); }
		public ulong ReadPackedUInt64()
		{
			ulong value = 0;
			for (int shift = 0; ; shift += 7)
			{
				byte b = reader.ReadByte();
				value |= (ulong)(b & 0x7F) << shift;
				if ((b & 0x80) == 0 || shift >= 63) return value;
			}
		}
	}
}
