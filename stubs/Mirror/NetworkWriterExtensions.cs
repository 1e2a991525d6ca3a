// Stand-in for Mirror's NetworkWriterExtensions/NetworkReaderExtensions (no Mirror here): little-endian values, length-prefixed
// strings, byte arrays and lists, a presence flag before nullable values, and spawned objects by netId.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public static class NetworkWriterExtensions
    {
        static void WriteNullable<T>(NetworkWriter writer, T? value, Action<NetworkWriter, T> write) where T : struct
        {
            WriteBool(writer, value.HasValue);
            if (value.HasValue) write(writer, value.Value);
        }

        public static void WriteByte(this NetworkWriter writer, byte value) { writer.WriteBits(value, 1); }
        public static void WriteByteNullable(this NetworkWriter writer, byte? value) { WriteNullable(writer, value, WriteByte); }
        public static void WriteSByte(this NetworkWriter writer, sbyte value) { writer.WriteBits((byte)value, 1); }
        public static void WriteSByteNullable(this NetworkWriter writer, sbyte? value) { WriteNullable(writer, value, WriteSByte); }
        public static void WriteChar(this NetworkWriter writer, char value) { writer.WriteBits(value, 2); }
        public static void WriteCharNullable(this NetworkWriter writer, char? value) { WriteNullable(writer, value, WriteChar); }
        public static void WriteBool(this NetworkWriter writer, bool value) { writer.WriteBits(value ? 1UL : 0UL, 1); }
        public static void WriteBoolNullable(this NetworkWriter writer, bool? value) { WriteNullable(writer, value, WriteBool); }
        public static void WriteShort(this NetworkWriter writer, short value) { writer.WriteBits((ushort)value, 2); }
        public static void WriteShortNullable(this NetworkWriter writer, short? value) { WriteNullable(writer, value, WriteShort); }
        public static void WriteUShort(this NetworkWriter writer, ushort value) { writer.WriteBits(value, 2); }
        public static void WriteUShortNullable(this NetworkWriter writer, ushort? value) { WriteNullable(writer, value, WriteUShort); }
        public static void WriteInt(this NetworkWriter writer, int value) { writer.WriteBits((uint)value, 4); }
        public static void WriteIntNullable(this NetworkWriter writer, int? value) { WriteNullable(writer, value, WriteInt); }
        public static void WriteUInt(this NetworkWriter writer, uint value) { writer.WriteBits(value, 4); }
        public static void WriteUIntNullable(this NetworkWriter writer, uint? value) { WriteNullable(writer, value, WriteUInt); }
        public static void WriteLong(this NetworkWriter writer, long value) { writer.WriteBits((ulong)value, 8); }
        public static void WriteLongNullable(this NetworkWriter writer, long? value) { WriteNullable(writer, value, WriteLong); }
        public static void WriteULong(this NetworkWriter writer, ulong value) { writer.WriteBits(value, 8); }
        public static void WriteULongNullable(this NetworkWriter writer, ulong? value) { WriteNullable(writer, value, WriteULong); }
        public static void WriteFloat(this NetworkWriter writer, float value) { writer.WriteBits((uint)BitConverter.SingleToInt32Bits(value), 4); }
        public static void WriteFloatNullable(this NetworkWriter writer, float? value) { WriteNullable(writer, value, WriteFloat); }
        public static void WriteDouble(this NetworkWriter writer, double value) { writer.WriteBits((ulong)BitConverter.DoubleToInt64Bits(value), 8); }
        public static void WriteDoubleNullable(this NetworkWriter writer, double? value) { WriteNullable(writer, value, WriteDouble); }
        public static void WriteDecimal(this NetworkWriter writer, decimal value)
        {
            foreach (int part in decimal.GetBits(value)) WriteInt(writer, part);
        }
        public static void WriteDecimalNullable(this NetworkWriter writer, decimal? value) { WriteNullable(writer, value, WriteDecimal); }

        // null is a 0 length; otherwise the length is sent plus one.
        public static void WriteString(this NetworkWriter writer, string value)
        {
            WriteBytesAndSize(writer, value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        public static void WriteBytesAndSize(this NetworkWriter writer, byte[] value)
        {
            if (value == null) { WriteUInt(writer, 0); return; }
            WriteUInt(writer, (uint)value.Length + 1);
            writer.WriteRaw(value, 0, value.Length);
        }

        public static void WriteBytesAndSizeSegment(this NetworkWriter writer, ArraySegment<byte> value)
        {
            if (value.Array == null) { WriteUInt(writer, 0); return; }
            WriteUInt(writer, (uint)value.Count + 1);
            writer.WriteRaw(value.Array, value.Offset, value.Count);
        }

        public static void WriteVector2(this NetworkWriter writer, Vector2 value) { WriteFloat(writer, value.x); WriteFloat(writer, value.y); }
        public static void WriteVector2Nullable(this NetworkWriter writer, Vector2? value) { WriteNullable(writer, value, WriteVector2); }
        public static void WriteVector3(this NetworkWriter writer, Vector3 value) { WriteFloat(writer, value.x); WriteFloat(writer, value.y); WriteFloat(writer, value.z); }
        public static void WriteVector3Nullable(this NetworkWriter writer, Vector3? value) { WriteNullable(writer, value, WriteVector3); }
        public static void WriteVector4(this NetworkWriter writer, Vector4 value)
        {
            WriteFloat(writer, value.x); WriteFloat(writer, value.y); WriteFloat(writer, value.z); WriteFloat(writer, value.w);
        }
        public static void WriteVector4Nullable(this NetworkWriter writer, Vector4? value) { WriteNullable(writer, value, WriteVector4); }
        public static void WriteVector2Int(this NetworkWriter writer, Vector2Int value) { WriteInt(writer, value.x); WriteInt(writer, value.y); }
        public static void WriteVector2IntNullable(this NetworkWriter writer, Vector2Int? value) { WriteNullable(writer, value, WriteVector2Int); }
        public static void WriteVector3Int(this NetworkWriter writer, Vector3Int value) { WriteInt(writer, value.x); WriteInt(writer, value.y); WriteInt(writer, value.z); }
        public static void WriteVector3IntNullable(this NetworkWriter writer, Vector3Int? value) { WriteNullable(writer, value, WriteVector3Int); }
        public static void WriteColor(this NetworkWriter writer, Color value)
        {
            WriteFloat(writer, value.r); WriteFloat(writer, value.g); WriteFloat(writer, value.b); WriteFloat(writer, value.a);
        }
        public static void WriteColorNullable(this NetworkWriter writer, Color? value) { WriteNullable(writer, value, WriteColor); }
        public static void WriteColor32(this NetworkWriter writer, Color32 value)
        {
            WriteByte(writer, value.r); WriteByte(writer, value.g); WriteByte(writer, value.b); WriteByte(writer, value.a);
        }
        public static void WriteColor32Nullable(this NetworkWriter writer, Color32? value) { WriteNullable(writer, value, WriteColor32); }
        public static void WriteQuaternion(this NetworkWriter writer, Quaternion value)
        {
            WriteFloat(writer, value.x); WriteFloat(writer, value.y); WriteFloat(writer, value.z); WriteFloat(writer, value.w);
        }
        public static void WriteQuaternionNullable(this NetworkWriter writer, Quaternion? value) { WriteNullable(writer, value, WriteQuaternion); }
        public static void WriteRect(this NetworkWriter writer, Rect value)
        {
            WriteFloat(writer, value.x); WriteFloat(writer, value.y); WriteFloat(writer, value.width); WriteFloat(writer, value.height);
        }
        public static void WriteRectNullable(this NetworkWriter writer, Rect? value) { WriteNullable(writer, value, WriteRect); }
        public static void WritePlane(this NetworkWriter writer, Plane value) { WriteVector3(writer, value.normal); WriteFloat(writer, value.distance); }
        public static void WritePlaneNullable(this NetworkWriter writer, Plane? value) { WriteNullable(writer, value, WritePlane); }
        public static void WriteRay(this NetworkWriter writer, Ray value) { WriteVector3(writer, value.origin); WriteVector3(writer, value.direction); }
        public static void WriteRayNullable(this NetworkWriter writer, Ray? value) { WriteNullable(writer, value, WriteRay); }
        public static void WriteMatrix4x4(this NetworkWriter writer, Matrix4x4 value)
        {
            foreach (float f in new[] { value.m00, value.m01, value.m02, value.m03, value.m10, value.m11, value.m12, value.m13,
                                        value.m20, value.m21, value.m22, value.m23, value.m30, value.m31, value.m32, value.m33 })
                WriteFloat(writer, f);
        }
        public static void WriteMatrix4x4Nullable(this NetworkWriter writer, Matrix4x4? value) { WriteNullable(writer, value, WriteMatrix4x4); }
        public static void WriteGuid(this NetworkWriter writer, Guid value)
        {
            byte[] bytes = value.ToByteArray();
            writer.WriteRaw(bytes, 0, bytes.Length);
        }
        public static void WriteGuidNullable(this NetworkWriter writer, Guid? value) { WriteNullable(writer, value, WriteGuid); }

        // Spawned objects travel as their netId (0 for none); a behaviour adds its index on the object.
        public static void WriteNetworkIdentity(this NetworkWriter writer, NetworkIdentity value)
        {
            WriteUInt(writer, value != null ? value.netId : 0);
        }
        public static void WriteNetworkBehaviour(this NetworkWriter writer, NetworkBehaviour value)
        {
            if (value == null) { WriteUInt(writer, 0); return; }
            WriteUInt(writer, value.netId);
            WriteByte(writer, (byte)value.ComponentIndex);
        }
        public static void WriteTransform(this NetworkWriter writer, Transform value)
        {
            // A Transform without a NetworkIdentity silently becomes netId 0 in this stub; Mirror
            // also writes 0 but logs a warning. WriteGameObject below behaves the same way.
            WriteNetworkIdentity(writer, value != null ? value.GetComponent<NetworkIdentity>() : null);
        }
        public static void WriteGameObject(this NetworkWriter writer, GameObject value)
        {
            WriteNetworkIdentity(writer, value != null ? value.GetComponent<NetworkIdentity>() : null);
        }
        public static void WriteUri(this NetworkWriter writer, Uri value) { WriteString(writer, value?.OriginalString); }

        // Textures travel as their size and the bytes they were loaded from; sprites as their texture, rect and pivot.
        public static void WriteTexture2D(this NetworkWriter writer, Texture2D value)
        {
            // This stub writes the width and height as ints (-1 alone for null), then the PNG
            // bytes from EncodeToPNG. Mirror writes the width and height as shorts (-1 for null),
            // then the raw Color32 pixel array, so the two byte layouts do not match.
            if (value == null) { WriteInt(writer, -1); return; }
            WriteInt(writer, value.width);
            WriteInt(writer, value.height);
            WriteBytesAndSize(writer, value.EncodeToPNG());
        }
        public static void WriteSprite(this NetworkWriter writer, Sprite value)
        {
            if (value == null) { WriteTexture2D(writer, null); return; }
            WriteTexture2D(writer, value.texture);
            WriteRect(writer, value.rect);
            WriteVector2(writer, value.pivot);
        }

        // null is a count of -1.
        public static void WriteList<T>(this NetworkWriter writer, List<T> list)
        {
            if (list == null) { WriteInt(writer, -1); return; }
            WriteInt(writer, list.Count);
            foreach (T item in list) writer.Write(item);
        }
    }

    public static class NetworkReaderExtensions
    {
        static T? ReadNullable<T>(NetworkReader reader, Func<NetworkReader, T> read) where T : struct
        {
            return ReadBool(reader) ? read(reader) : (T?)null;
        }

        public static byte ReadByte(this NetworkReader reader) { return (byte)reader.ReadBits(1); }
        public static byte? ReadByteNullable(this NetworkReader reader) { return ReadNullable(reader, ReadByte); }
        public static sbyte ReadSByte(this NetworkReader reader) { return (sbyte)(byte)reader.ReadBits(1); }
        public static sbyte? ReadSByteNullable(this NetworkReader reader) { return ReadNullable(reader, ReadSByte); }
        public static char ReadChar(this NetworkReader reader) { return (char)reader.ReadBits(2); }
        public static char? ReadCharNullable(this NetworkReader reader) { return ReadNullable(reader, ReadChar); }
        public static bool ReadBool(this NetworkReader reader) { return reader.ReadBits(1) != 0; }
        public static bool? ReadBoolNullable(this NetworkReader reader) { return ReadNullable(reader, ReadBool); }
        public static short ReadShort(this NetworkReader reader) { return (short)(ushort)reader.ReadBits(2); }
        public static short? ReadShortNullable(this NetworkReader reader) { return ReadNullable(reader, ReadShort); }
        public static ushort ReadUShort(this NetworkReader reader) { return (ushort)reader.ReadBits(2); }
        public static ushort? ReadUShortNullable(this NetworkReader reader) { return ReadNullable(reader, ReadUShort); }
        public static int ReadInt(this NetworkReader reader) { return (int)(uint)reader.ReadBits(4); }
        public static int? ReadIntNullable(this NetworkReader reader) { return ReadNullable(reader, ReadInt); }
        public static uint ReadUInt(this NetworkReader reader) { return (uint)reader.ReadBits(4); }
        public static uint? ReadUIntNullable(this NetworkReader reader) { return ReadNullable(reader, ReadUInt); }
        public static long ReadLong(this NetworkReader reader) { return (long)reader.ReadBits(8); }
        public static long? ReadLongNullable(this NetworkReader reader) { return ReadNullable(reader, ReadLong); }
        public static ulong ReadULong(this NetworkReader reader) { return reader.ReadBits(8); }
        public static ulong? ReadULongNullable(this NetworkReader reader) { return ReadNullable(reader, ReadULong); }
        public static float ReadFloat(this NetworkReader reader) { return BitConverter.Int32BitsToSingle((int)(uint)reader.ReadBits(4)); }
        public static float? ReadFloatNullable(this NetworkReader reader) { return ReadNullable(reader, ReadFloat); }
        public static double ReadDouble(this NetworkReader reader) { return BitConverter.Int64BitsToDouble((long)reader.ReadBits(8)); }
        public static double? ReadDoubleNullable(this NetworkReader reader) { return ReadNullable(reader, ReadDouble); }
        public static decimal ReadDecimal(this NetworkReader reader)
        {
            return new decimal(new[] { ReadInt(reader), ReadInt(reader), ReadInt(reader), ReadInt(reader) });
        }
        public static decimal? ReadDecimalNullable(this NetworkReader reader) { return ReadNullable(reader, ReadDecimal); }

        public static string ReadString(this NetworkReader reader)
        {
            ArraySegment<byte> bytes = ReadBytesAndSizeSegment(reader);
            return bytes.Array == null ? null : Encoding.UTF8.GetString(bytes.Array, bytes.Offset, bytes.Count);
        }

        public static byte[] ReadBytesAndSize(this NetworkReader reader)
        {
            ArraySegment<byte> bytes = ReadBytesAndSizeSegment(reader);
            if (bytes.Array == null) return null;
            var copy = new byte[bytes.Count];
            Buffer.BlockCopy(bytes.Array, bytes.Offset, copy, 0, bytes.Count);
            return copy;
        }

        public static ArraySegment<byte> ReadBytesAndSizeSegment(this NetworkReader reader)
        {
            uint size = ReadUInt(reader);
            return size == 0 ? default(ArraySegment<byte>) : reader.ReadSegment((int)(size - 1));
        }

        public static Vector2 ReadVector2(this NetworkReader reader) { return new Vector2(ReadFloat(reader), ReadFloat(reader)); }
        public static Vector2? ReadVector2Nullable(this NetworkReader reader) { return ReadNullable(reader, ReadVector2); }
        public static Vector3 ReadVector3(this NetworkReader reader) { return new Vector3(ReadFloat(reader), ReadFloat(reader), ReadFloat(reader)); }
        public static Vector3? ReadVector3Nullable(this NetworkReader reader) { return ReadNullable(reader, ReadVector3); }
        public static Vector4 ReadVector4(this NetworkReader reader)
        {
            return new Vector4(ReadFloat(reader), ReadFloat(reader), ReadFloat(reader), ReadFloat(reader));
        }
        public static Vector4? ReadVector4Nullable(this NetworkReader reader) { return ReadNullable(reader, ReadVector4); }
        public static Vector2Int ReadVector2Int(this NetworkReader reader) { return new Vector2Int(ReadInt(reader), ReadInt(reader)); }
        public static Vector2Int? ReadVector2IntNullable(this NetworkReader reader) { return ReadNullable(reader, ReadVector2Int); }
        public static Vector3Int ReadVector3Int(this NetworkReader reader) { return new Vector3Int(ReadInt(reader), ReadInt(reader), ReadInt(reader)); }
        public static Vector3Int? ReadVector3IntNullable(this NetworkReader reader) { return ReadNullable(reader, ReadVector3Int); }
        public static Color ReadColor(this NetworkReader reader)
        {
            return new Color(ReadFloat(reader), ReadFloat(reader), ReadFloat(reader), ReadFloat(reader));
        }
        public static Color? ReadColorNullable(this NetworkReader reader) { return ReadNullable(reader, ReadColor); }
        public static Color32 ReadColor32(this NetworkReader reader)
        {
            return new Color32(ReadByte(reader), ReadByte(reader), ReadByte(reader), ReadByte(reader));
        }
        public static Color32? ReadColor32Nullable(this NetworkReader reader) { return ReadNullable(reader, ReadColor32); }
        public static Quaternion ReadQuaternion(this NetworkReader reader)
        {
            return new Quaternion(ReadFloat(reader), ReadFloat(reader), ReadFloat(reader), ReadFloat(reader));
        }
        public static Quaternion? ReadQuaternionNullable(this NetworkReader reader) { return ReadNullable(reader, ReadQuaternion); }
        public static Rect ReadRect(this NetworkReader reader)
        {
            return new Rect(ReadFloat(reader), ReadFloat(reader), ReadFloat(reader), ReadFloat(reader));
        }
        public static Rect? ReadRectNullable(this NetworkReader reader) { return ReadNullable(reader, ReadRect); }
        public static Plane ReadPlane(this NetworkReader reader) { return new Plane { normal = ReadVector3(reader), distance = ReadFloat(reader) }; }
        public static Plane? ReadPlaneNullable(this NetworkReader reader) { return ReadNullable(reader, ReadPlane); }
        public static Ray ReadRay(this NetworkReader reader) { return new Ray { origin = ReadVector3(reader), direction = ReadVector3(reader) }; }
        public static Ray? ReadRayNullable(this NetworkReader reader) { return ReadNullable(reader, ReadRay); }
        public static Matrix4x4 ReadMatrix4x4(this NetworkReader reader)
        {
            return new Matrix4x4
            {
                m00 = ReadFloat(reader), m01 = ReadFloat(reader), m02 = ReadFloat(reader), m03 = ReadFloat(reader),
                m10 = ReadFloat(reader), m11 = ReadFloat(reader), m12 = ReadFloat(reader), m13 = ReadFloat(reader),
                m20 = ReadFloat(reader), m21 = ReadFloat(reader), m22 = ReadFloat(reader), m23 = ReadFloat(reader),
                m30 = ReadFloat(reader), m31 = ReadFloat(reader), m32 = ReadFloat(reader), m33 = ReadFloat(reader)
            };
        }
        public static Matrix4x4? ReadMatrix4x4Nullable(this NetworkReader reader) { return ReadNullable(reader, ReadMatrix4x4); }
        public static Guid ReadGuid(this NetworkReader reader)
        {
            ArraySegment<byte> bytes = reader.ReadSegment(16);
            var copy = new byte[16];
            Buffer.BlockCopy(bytes.Array, bytes.Offset, copy, 0, 16);
            return new Guid(copy);
        }
        public static Guid? ReadGuidNullable(this NetworkReader reader) { return ReadNullable(reader, ReadGuid); }

        public static NetworkIdentity ReadNetworkIdentity(this NetworkReader reader)
        {
            uint netId = ReadUInt(reader);
            NetworkIdentity identity;
            // This stub looks only in NetworkServer.spawned, so an object known only to a client
            // reads as null. Mirror looks in the server's spawned objects when the server is
            // active and in the client's otherwise. ReadTransform and ReadGameObject inherit this
            // server-only lookup.
            return netId != 0 && NetworkServer.spawned.TryGetValue(netId, out identity) ? identity : null;
        }
        public static NetworkBehaviour ReadNetworkBehaviour(this NetworkReader reader)
        {
            uint netId = ReadUInt(reader);
            if (netId == 0) return null;
            int index = ReadByte(reader);
            NetworkIdentity identity;
            // This is the same server-only lookup as ReadNetworkIdentity, whereas Mirror also
            // looks up the netId among the client's spawned objects.
            if (!NetworkServer.spawned.TryGetValue(netId, out identity) || identity == null) return null;
            NetworkBehaviour[] behaviours = identity.NetworkBehaviours;
            return index < behaviours.Length ? behaviours[index] : null;
        }
        public static NetworkBehaviourSyncVar ReadNetworkBehaviourSyncVar(this NetworkReader reader)
        {
            uint netId = ReadUInt(reader);
            return new NetworkBehaviourSyncVar(netId, netId == 0 ? 0 : ReadByte(reader));
        }
        public static Transform ReadTransform(this NetworkReader reader)
        {
            NetworkIdentity identity = ReadNetworkIdentity(reader);
            return identity != null ? identity.transform : null;
        }
        public static GameObject ReadGameObject(this NetworkReader reader)
        {
            NetworkIdentity identity = ReadNetworkIdentity(reader);
            return identity != null ? identity.gameObject : null;
        }
        public static Uri ReadUri(this NetworkReader reader)
        {
            string text = ReadString(reader);
            // Only null or empty text gives null here, and relative text is accepted through
            // UriKind.RelativeOrAbsolute. Mirror also treats whitespace-only text as null, and it
            // builds the Uri with the plain constructor, which throws on relative text.
            return string.IsNullOrEmpty(text) ? null : new Uri(text, UriKind.RelativeOrAbsolute);
        }
        public static Texture2D ReadTexture2D(this NetworkReader reader)
        {
            int width = ReadInt(reader);
            if (width < 0) return null;
            int height = ReadInt(reader);
            var texture = new Texture2D(width, height);
            // This stub decodes the PNG bytes with LoadImage. Mirror's reader instead reads short
            // sizes and a Color32 array, then applies them with SetPixels32 and Apply.
            texture.LoadImage(ReadBytesAndSize(reader));
            texture.width = width;
            texture.height = height;
            return texture;
        }
        public static Sprite ReadSprite(this NetworkReader reader)
        {
            Texture2D texture = ReadTexture2D(reader);
            if (texture == null) return null;
            Rect rect = ReadRect(reader);
            return Sprite.Create(texture, rect, ReadVector2(reader));
        }

        public static List<T> ReadList<T>(this NetworkReader reader)
        {
            int count = ReadInt(reader);
            if (count < 0) return null;
            var list = new List<T>(Math.Min(count, reader.Remaining));
            for (int i = 0; i < count; i++) list.Add(reader.Read<T>());
            return list;
        }
    }
}
