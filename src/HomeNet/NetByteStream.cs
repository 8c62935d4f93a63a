/*
 * Appends typed values to a growable byte array and reads them back in the same order, with no
 * markers between fields, so writer and reader must agree on the sequence. Writes land at length,
 * and reads advance readPos from startPos and stop at length. A received datagram is wrapped with
 * Attach or the byte[] constructor, while a new packet starts from the parameterless constructor
 * or Clear. WriteObject and ReadObject turn a boxed value or a Type into the matching typed call.
 */
using System;
using System.Buffers.Binary;
using System.Text;
using UnityEngine;

namespace HomeNet
{
	/// <summary>
	/// A binary buffer with no type tags, little endian: UInt16/short 2 bytes, int and float 4,
	/// bool and byte 1, string a UInt16 byte count and UTF-8, Vector3 3 floats, Quaternion x,y,z,w.
	/// Reading past the end gives default values and sets ReadFailed; it never throws.
	/// </summary>
	public class NetByteStream
	{
		/// <summary>
		/// May be longer than length; the bytes past length are spare capacity.
		/// </summary>
		protected byte[]	data;
		/// <summary>
		/// The count of valid bytes in data, which is also where the next write lands.
		/// </summary>
		protected int		length;
		protected int		startPos;
		protected int		readPos;
		protected bool		readFailed;

		public NetByteStream()
		{
			data = new byte[64];
		}

		public NetByteStream(byte[] _data)
		{
			Attach(_data);
		}

		/// <summary>
		/// Wraps a received buffer without copying it; reading starts at its first byte.
		/// </summary>
		public void Attach(byte[] _data)
		{
			data = _data;
			// A null buffer gives an empty stream, so every read fails softly.
			length = _data == null ? 0 : _data.Length;
			startPos = 0;
			readPos = 0;
			readFailed = false;
		}

		public void Detach()
		{
			data = null;
			length = 0;
			startPos = 0;
			readPos = 0;
		}

		public void Clear()
		{
			// Capacity is kept and only the counters reset, so writing after Attach overwrites the
			// attached array in place.
			if(data == null)
				data = new byte[64];
			length = 0;
			startPos = 0;
			readPos = 0;
			readFailed = false;
		}

		public byte[] GetData()
		{
			return data;
		}

		public int GetLength()
		{
			return length;
		}

		public int GetReadPos()
		{
			return readPos;
		}

		public bool ReadFailed
		{
			get { return readFailed; }
		}

		/// <summary>
		/// Makes pos the start of the stream: WriteRawBytes and ToArray then take only what follows.
		/// </summary>
		public void SetStartReadPos(int pos)
		{
			// Clamped into 0..length: with length 6, a pos of 10 becomes 6 and ToArray then
			// returns an empty array.
			startPos = Math.Max(0, Math.Min(pos, length));
			readPos = startPos;
		}

		/// <summary>
		/// The bytes from the start position to the end.
		/// </summary>
		public byte[] ToArray()
		{
			byte[] result = new byte[length - startPos];
			if(result.Length > 0)
				Buffer.BlockCopy(data, startPos, result, 0, result.Length);
			return result;
		}

		#region write
		protected Span<byte> Grow(int count)
		{
			if(data == null)
				data = new byte[64];
			// Capacity doubles, or grows to the exact need if that is larger: capacity 64 with
			// length 62 and 4 more bytes becomes 128.
			if(length + count > data.Length)
				Array.Resize(ref data, Math.Max(data.Length * 2, length + count));
			// The returned span covers only the newly reserved bytes, which the caller fills.
			Span<byte> span = new Span<byte>(data, length, count);
			length += count;
			return span;
		}

		public void Write(UInt16 v)		{ BinaryPrimitives.WriteUInt16LittleEndian(Grow(2), v); }
		public void Write(short v)		{ BinaryPrimitives.WriteInt16LittleEndian(Grow(2), v); }
		public void Write(int v)		{ BinaryPrimitives.WriteInt32LittleEndian(Grow(4), v); }
		public void Write(float v)		{ BinaryPrimitives.WriteSingleLittleEndian(Grow(4), v); }
		public void Write(byte v)		{ Grow(1)[0] = v; }
		public void Write(sbyte v)		{ Grow(1)[0] = unchecked((byte)v); }
		public void Write(bool v)		{ Grow(1)[0] = (byte)(v ? 1 : 0); }

		public void Write(string v)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(v ?? string.Empty);
			// Bytes past 65535 are dropped so the count fits its UInt16 prefix.
			int count = Math.Min(bytes.Length, UInt16.MaxValue);
			Write((UInt16)count);
			bytes.AsSpan(0, count).CopyTo(Grow(count));
		}

		public void Write(Vector3 v)
		{
			Write(v.x);
			Write(v.y);
			Write(v.z);
		}

		public void Write(Quaternion v)
		{
			Write(v.x);
			Write(v.y);
			Write(v.z);
			Write(v.w);
		}

		public void Write(byte[] bytes, int offset, int count)
		{
			// A count of zero or less writes nothing; otherwise the range must lie inside bytes.
			if(count > 0)
				bytes.AsSpan(offset, count).CopyTo(Grow(count));
		}

		/// <summary>
		/// Appends the other stream's bytes (from its start position).
		/// </summary>
		public void WriteRawBytes(NetByteStream s)
		{
			if(s != null && s.data != null)
				Write(s.data, s.startPos, s.length - s.startPos);
		}

		public void WriteObject(object v)
		{
			// The type tests come before the null test, and null is written as an empty string, so
			// the reader must expect a string in that slot.
			if(v is int)				Write((int)v);
			else if(v is string)		Write((string)v);
			else if(v is bool)			Write((bool)v);
			else if(v is float)			Write((float)v);
			else if(v is Vector3)		Write((Vector3)v);
			else if(v is Quaternion)	Write((Quaternion)v);
			else if(v is short)			Write((short)v);
			else if(v is UInt16)		Write((UInt16)v);
			else if(v is byte)			Write((byte)v);
			else if(v is sbyte)			Write((sbyte)v);
			else if(v == null)			Write(string.Empty);
			else
				throw new ArgumentException("NetByteStream: can't write " + v.GetType());
		}

		public void ClearWrite(params object[] values)
		{
			// Resets first, so the stream holds exactly the listed values.
			Clear();
			for(int i = 0; i < values.Length; i++)
				WriteObject(values[i]);
		}
		#endregion

		#region read
		protected bool CanRead(int count)
		{
			// A short read moves readPos to the end, so every later read fails too; readFailed
			// stays set until Attach or Clear.
			if(data == null || readPos + count > length)
			{
				readFailed = true;
				readPos = length;
				return false;
			}
			return true;
		}

		protected ReadOnlySpan<byte> Take(int count)
		{
			// Only called after CanRead has succeeded for the same count.
			ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(data, readPos, count);
			readPos += count;
			return span;
		}

		public T Read<T>()
		{
			// An unsupported T throws from ReadObject; a supported one returns that type's zero on
			// failure.
			return (T)ReadObject(typeof(T));
		}

		public object ReadObject(Type t)
		{
			if(t == typeof(int))			return CanRead(4) ? BinaryPrimitives.ReadInt32LittleEndian(Take(4)) : 0;
			if(t == typeof(UInt16))			return CanRead(2) ? BinaryPrimitives.ReadUInt16LittleEndian(Take(2)) : (UInt16)0;
			if(t == typeof(short))			return CanRead(2) ? BinaryPrimitives.ReadInt16LittleEndian(Take(2)) : (short)0;
			if(t == typeof(float))			return CanRead(4) ? BinaryPrimitives.ReadSingleLittleEndian(Take(4)) : 0f;
			if(t == typeof(bool))			return CanRead(1) ? Take(1)[0] != 0 : false;
			if(t == typeof(byte))			return CanRead(1) ? Take(1)[0] : (byte)0;
			if(t == typeof(sbyte))			return CanRead(1) ? unchecked((sbyte)Take(1)[0]) : (sbyte)0;
			if(t == typeof(string))
			{
				// Two checks: a missing length prefix and a body shorter than its prefix both
				// return an empty string with ReadFailed set.
				if(!CanRead(2))
					return string.Empty;
				int count = BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
				if(!CanRead(count))
					return string.Empty;
				return Encoding.UTF8.GetString(Take(count));
			}
			if(t == typeof(Vector3))
			{
				// Each component is read on its own, so a cut-off vector keeps the components that
				// fit and zeros the rest.
				float x = Read<float>(), y = Read<float>(), z = Read<float>();
				return new Vector3(x, y, z);
			}
			if(t == typeof(Quaternion))
			{
				float x = Read<float>(), y = Read<float>(), z = Read<float>(), w = Read<float>();
				return new Quaternion(x, y, z, w);
			}
			throw new ArgumentException("NetByteStream: can't read " + t);
		}

		/// <summary>
		/// The rest of the stream from the read position.
		/// </summary>
		public byte[] ReadRemaining()
		{
			// At or past the end this returns an empty array and does not set ReadFailed.
			int count = Math.Max(0, length - readPos);
			byte[] result = new byte[count];
			if(count > 0)
				Buffer.BlockCopy(data, readPos, result, 0, count);
			readPos += count;
			return result;
		}
		#endregion
	};
}
