/*
 * Turns each network message type, and the RummyGameData model with its enums, into bytes on a
 * NetworkWriter and back from a NetworkReader. Each type has a _Write_ method that emits its
 * fields in a fixed order and a _Read_ method that consumes them in exactly the same order, so the
 * pair for a type must always change together. Message types with no fields produce and consume
 * zero bytes. InitReadWriters runs once before the first scene loads and stores every built-in and
 * custom read/write method in the static Writer<T>.write and Reader<T>.read slots, so generic
 * serialization of any listed type finds its delegate.
 */
using Mirror;
using System.Runtime.InteropServices;

namespace Mirror
{
    /// <summary>
    /// A static holder for paired serializers; it keeps no state of its own, and the only shared
    /// state it touches is the Writer&lt;T&gt; and Reader&lt;T&gt; slots set in InitReadWriters.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public static class GeneratedNetworkCode
    {
        /// <summary>
        /// TimeSnapshotMessage has no serialized fields, so the reader consumes no bytes and
        /// returns the zero value; this matches the writer below, which emits nothing.
        /// </summary>
        public static TimeSnapshotMessage _Read_Mirror_TimeSnapshotMessage(NetworkReader reader)
        {
            return default(TimeSnapshotMessage);
        }
        /// <summary>
        /// Writes nothing. If a field is ever added to the message, both this method and the reader
        /// above must start handling it, or the bytes that follow it on the stream will be misread.
        /// </summary>
        public static void _Write_Mirror_TimeSnapshotMessage(NetworkWriter writer, TimeSnapshotMessage value)
        {
        }
        /// <summary>
        /// Consumes no bytes; the message carries no payload beyond its own type, so
        /// default(ReadyMessage) is the complete value.
        /// </summary>
        public static ReadyMessage _Read_Mirror_ReadyMessage(NetworkReader reader)
        {
            return default(ReadyMessage);
        }
        /// <summary>
        /// Emits zero bytes, mirroring the empty reader.
        /// </summary>
        public static void _Write_Mirror_ReadyMessage(NetworkWriter writer, ReadyMessage value)
        {
        }
        /// <summary>
        /// Consumes no bytes and returns the default value; the pair is symmetric with the empty
        /// writer below.
        /// </summary>
        public static NotReadyMessage _Read_Mirror_NotReadyMessage(NetworkReader reader)
        {
            return default(NotReadyMessage);
        }
        /// <summary>
        /// Emits zero bytes.
        /// </summary>
        public static void _Write_Mirror_NotReadyMessage(NetworkWriter writer, NotReadyMessage value)
        {
        }
        /// <summary>
        /// AddPlayerMessage has no serialized fields here, so reading consumes nothing and yields
        /// the default struct.
        /// </summary>
        public static AddPlayerMessage _Read_Mirror_AddPlayerMessage(NetworkReader reader)
        {
            return default(AddPlayerMessage);
        }
        /// <summary>
        /// Emits zero bytes, matching the empty reader above.
        /// </summary>
        public static void _Write_Mirror_AddPlayerMessage(NetworkWriter writer, AddPlayerMessage value)
        {
        }
        /// <summary>
        /// Reads three fields in the same order _Write_Mirror_SceneMessage writes them: the scene
        /// name string, the operation as one byte, then the custom-handling flag. Reordering any of
        /// these in only one of the two methods shifts every later read.
        /// </summary>
        public static SceneMessage _Read_Mirror_SceneMessage(NetworkReader reader)
        {
            return new SceneMessage{
            sceneName = NetworkReaderExtensions.ReadString(reader), 
            sceneOperation = GeneratedNetworkCode._Read_Mirror_SceneOperation(reader), 
            customHandling = NetworkReaderExtensions.ReadBool(reader)};
        }
        /// <summary>
        /// Reads a single byte and casts it to the enum without range checks, so any byte 0–255
        /// becomes a SceneOperation value even if the enum defines no member for it.
        /// </summary>
        public static SceneOperation _Read_Mirror_SceneOperation(NetworkReader reader)
        {
            return (SceneOperation)NetworkReaderExtensions.ReadByte(reader);
        }
        /// <summary>
        /// Write order is fixed: string, operation byte, bool. The reader relies on the string's
        /// own length encoding to know where the operation byte begins.
        /// </summary>
        public static void _Write_Mirror_SceneMessage(NetworkWriter writer, SceneMessage value)
        {
            NetworkWriterExtensions.WriteString(writer, value.sceneName);
            GeneratedNetworkCode._Write_Mirror_SceneOperation(writer, value.sceneOperation);
            NetworkWriterExtensions.WriteBool(writer, value.customHandling);
        }
        /// <summary>
        /// The enum goes on the wire as one byte: (int) then (byte) keeps only the low 8 bits. A
        /// value of 2 is sent as byte 2 and read back as 2, but a value of 258 would be sent as 2
        /// as well, so only members in 0–255 round-trip.
        /// </summary>
        public static void _Write_Mirror_SceneOperation(NetworkWriter writer, SceneOperation value)
        {
            NetworkWriterExtensions.WriteByte(writer, (byte)(int)value);
        }
        /// <summary>
        /// Layout is netId (uint), componentIndex (byte), functionHash (ushort), then the payload
        /// with its size prefix. The payload comes last and carries its own length, so the reader
        /// knows exactly how many bytes belong to it.
        /// </summary>
        public static CommandMessage _Read_Mirror_CommandMessage(NetworkReader reader)
        {
            return new CommandMessage{
            netId = NetworkReaderExtensions.ReadUInt(reader), 
            componentIndex = NetworkReaderExtensions.ReadByte(reader), 
            functionHash = NetworkReaderExtensions.ReadUShort(reader), 
            payload = NetworkReaderExtensions.ReadBytesAndSizeSegment(reader)};
        }
        /// <summary>
        /// Must mirror the reader field for field; componentIndex is a byte, so a component index
        /// above 255 cannot be represented in this message.
        /// </summary>
        public static void _Write_Mirror_CommandMessage(NetworkWriter writer, CommandMessage value)
        {
            NetworkWriterExtensions.WriteUInt(writer, value.netId);
            NetworkWriterExtensions.WriteByte(writer, value.componentIndex);
            NetworkWriterExtensions.WriteUShort(writer, value.functionHash);
            NetworkWriterExtensions.WriteBytesAndSizeSegment(writer, value.payload);
        }
        /// <summary>
        /// Uses the same four-field layout as CommandMessage, but through its own method, so
        /// changing one message's layout does not change the other's.
        /// </summary>
        public static RpcMessage _Read_Mirror_RpcMessage(NetworkReader reader)
        {
            return new RpcMessage{
            netId = NetworkReaderExtensions.ReadUInt(reader), 
            componentIndex = NetworkReaderExtensions.ReadByte(reader), 
            functionHash = NetworkReaderExtensions.ReadUShort(reader), 
            payload = NetworkReaderExtensions.ReadBytesAndSizeSegment(reader)};
        }
        /// <summary>
        /// Same write order as the reader: uint netId, byte componentIndex, ushort functionHash,
        /// then the length-prefixed payload.
        /// </summary>
        public static void _Write_Mirror_RpcMessage(NetworkWriter writer, RpcMessage value)
        {
            NetworkWriterExtensions.WriteUInt(writer, value.netId);
            NetworkWriterExtensions.WriteByte(writer, value.componentIndex);
            NetworkWriterExtensions.WriteUShort(writer, value.functionHash);
            NetworkWriterExtensions.WriteBytesAndSizeSegment(writer, value.payload);
        }
        /// <summary>
        /// The whole message is one length-prefixed byte segment; no other fields surround it.
        /// </summary>
        public static RpcBufferMessage _Read_Mirror_RpcBufferMessage(NetworkReader reader)
        {
            return new RpcBufferMessage{
            payload = NetworkReaderExtensions.ReadBytesAndSizeSegment(reader)};
        }
        /// <summary>
        /// Writes the payload with its size so that the matching reader can extract exactly that
        /// many bytes.
        /// </summary>
        public static void _Write_Mirror_RpcBufferMessage(NetworkWriter writer, RpcBufferMessage value)
        {
            NetworkWriterExtensions.WriteBytesAndSizeSegment(writer, value.payload);
        }
        /// <summary>
        /// Reads nine fields in write order: netId, isLocalPlayer, isOwner, sceneId (ulong),
        /// assetId (uint), position, rotation, scale, then the length-prefixed payload. The two
        /// bools come before sceneId, so swapping them in only one method would silently exchange
        /// local-player and owner status, since both are single bools.
        /// </summary>
        public static SpawnMessage _Read_Mirror_SpawnMessage(NetworkReader reader)
        {
            return new SpawnMessage{
            netId = NetworkReaderExtensions.ReadUInt(reader), 
            isLocalPlayer = NetworkReaderExtensions.ReadBool(reader), 
            isOwner = NetworkReaderExtensions.ReadBool(reader), 
            sceneId = NetworkReaderExtensions.ReadULong(reader), 
            assetId = NetworkReaderExtensions.ReadUInt(reader), 
            position = NetworkReaderExtensions.ReadVector3(reader), 
            rotation = NetworkReaderExtensions.ReadQuaternion(reader), 
            scale = NetworkReaderExtensions.ReadVector3(reader), 
            payload = NetworkReaderExtensions.ReadBytesAndSizeSegment(reader)};
        }
        /// <summary>
        /// Write order must match the reader above exactly. Position and scale share the Vector3
        /// writer and rotation uses the Quaternion writer, so the byte size of this message follows
        /// from those helpers plus the payload length.
        /// </summary>
        public static void _Write_Mirror_SpawnMessage(NetworkWriter writer, SpawnMessage value)
        {
            NetworkWriterExtensions.WriteUInt(writer, value.netId);
            NetworkWriterExtensions.WriteBool(writer, value.isLocalPlayer);
            NetworkWriterExtensions.WriteBool(writer, value.isOwner);
            NetworkWriterExtensions.WriteULong(writer, value.sceneId);
            NetworkWriterExtensions.WriteUInt(writer, value.assetId);
            NetworkWriterExtensions.WriteVector3(writer, value.position);
            NetworkWriterExtensions.WriteQuaternion(writer, value.rotation);
            NetworkWriterExtensions.WriteVector3(writer, value.scale);
            NetworkWriterExtensions.WriteBytesAndSizeSegment(writer, value.payload);
        }
        /// <summary>
        /// Reads netId, then isOwner, then isLocalPlayer. The two bools come in the reverse of
        /// their order in SpawnMessage; each message pairs only with its own writer, so this stays
        /// consistent, but copying code between the two would swap the flags.
        /// </summary>
        public static ChangeOwnerMessage _Read_Mirror_ChangeOwnerMessage(NetworkReader reader)
        {
            return new ChangeOwnerMessage{
            netId = NetworkReaderExtensions.ReadUInt(reader), 
            isOwner = NetworkReaderExtensions.ReadBool(reader), 
            isLocalPlayer = NetworkReaderExtensions.ReadBool(reader)};
        }
        /// <summary>
        /// Writes netId, isOwner, isLocalPlayer in that order, which the reader above depends on.
        /// </summary>
        public static void _Write_Mirror_ChangeOwnerMessage(NetworkWriter writer, ChangeOwnerMessage value)
        {
            NetworkWriterExtensions.WriteUInt(writer, value.netId);
            NetworkWriterExtensions.WriteBool(writer, value.isOwner);
            NetworkWriterExtensions.WriteBool(writer, value.isLocalPlayer);
        }
        /// <summary>
        /// No fields: consumes no bytes and returns the default value.
        /// </summary>
        public static ObjectSpawnStartedMessage _Read_Mirror_ObjectSpawnStartedMessage(NetworkReader reader)
        {
            return default(ObjectSpawnStartedMessage);
        }
        /// <summary>
        /// Emits zero bytes, matching the empty reader.
        /// </summary>
        public static void _Write_Mirror_ObjectSpawnStartedMessage(NetworkWriter writer, ObjectSpawnStartedMessage value)
        {
        }
        /// <summary>
        /// No fields: consumes no bytes and returns the default value.
        /// </summary>
        public static ObjectSpawnFinishedMessage _Read_Mirror_ObjectSpawnFinishedMessage(NetworkReader reader)
        {
            return default(ObjectSpawnFinishedMessage);
        }
        /// <summary>
        /// Emits zero bytes.
        /// </summary>
        public static void _Write_Mirror_ObjectSpawnFinishedMessage(NetworkWriter writer, ObjectSpawnFinishedMessage value)
        {
        }
        /// <summary>
        /// The only field is the netId, read as a uint.
        /// </summary>
        public static ObjectDestroyMessage _Read_Mirror_ObjectDestroyMessage(NetworkReader reader)
        {
            return new ObjectDestroyMessage{
            netId = NetworkReaderExtensions.ReadUInt(reader)};
        }
        /// <summary>
        /// Writes just the netId; the reader expects nothing after it.
        /// </summary>
        public static void _Write_Mirror_ObjectDestroyMessage(NetworkWriter writer, ObjectDestroyMessage value)
        {
            NetworkWriterExtensions.WriteUInt(writer, value.netId);
        }
        /// <summary>
        /// Same one-field layout as ObjectDestroyMessage: a single uint netId.
        /// </summary>
        public static ObjectHideMessage _Read_Mirror_ObjectHideMessage(NetworkReader reader)
        {
            return new ObjectHideMessage{
            netId = NetworkReaderExtensions.ReadUInt(reader)};
        }
        /// <summary>
        /// Writes only the netId.
        /// </summary>
        public static void _Write_Mirror_ObjectHideMessage(NetworkWriter writer, ObjectHideMessage value)
        {
            NetworkWriterExtensions.WriteUInt(writer, value.netId);
        }
        /// <summary>
        /// Reads the netId, then a length-prefixed payload; the length prefix bounds how many bytes
        /// the payload takes from the stream.
        /// </summary>
        public static EntityStateMessage _Read_Mirror_EntityStateMessage(NetworkReader reader)
        {
            return new EntityStateMessage{
            netId = NetworkReaderExtensions.ReadUInt(reader), 
            payload = NetworkReaderExtensions.ReadBytesAndSizeSegment(reader)};
        }
        /// <summary>
        /// Writes netId first, then the payload with its size, in the same order the reader
        /// consumes them.
        /// </summary>
        public static void _Write_Mirror_EntityStateMessage(NetworkWriter writer, EntityStateMessage value)
        {
            NetworkWriterExtensions.WriteUInt(writer, value.netId);
            NetworkWriterExtensions.WriteBytesAndSizeSegment(writer, value.payload);
        }
        /// <summary>
        /// One double: the client's time value, read back unchanged.
        /// </summary>
        public static NetworkPingMessage _Read_Mirror_NetworkPingMessage(NetworkReader reader)
        {
            return new NetworkPingMessage{
            clientTime = NetworkReaderExtensions.ReadDouble(reader)};
        }
        /// <summary>
        /// Writes the single double that the reader above expects.
        /// </summary>
        public static void _Write_Mirror_NetworkPingMessage(NetworkWriter writer, NetworkPingMessage value)
        {
            NetworkWriterExtensions.WriteDouble(writer, value.clientTime);
        }
        /// <summary>
        /// Two doubles in a fixed order, clientTime then serverTime. Both have the same type, so
        /// swapping them in only one method would still parse but would exchange the two times with
        /// no error.
        /// </summary>
        public static NetworkPongMessage _Read_Mirror_NetworkPongMessage(NetworkReader reader)
        {
            return new NetworkPongMessage{
            clientTime = NetworkReaderExtensions.ReadDouble(reader), 
            serverTime = NetworkReaderExtensions.ReadDouble(reader)};
        }
        /// <summary>
        /// Must write clientTime before serverTime to match the reader.
        /// </summary>
        public static void _Write_Mirror_NetworkPongMessage(NetworkWriter writer, NetworkPongMessage value)
        {
            NetworkWriterExtensions.WriteDouble(writer, value.clientTime);
            NetworkWriterExtensions.WriteDouble(writer, value.serverTime);
        }
        /// <summary>
        /// Writes a leading presence bool, then seven fields in order: player count (int), three
        /// enums each as int, poolPoint (int), the nested GameTableModel written inline, and
        /// CurrentGameTable (int).
        /// </summary>
        public static void _Write_TorriVik_JalmeLin_RummyGameData(NetworkWriter writer, TorriVik.JalmeLin.RummyGameData value)
        {
            // A null instance is sent as a single false flag and nothing else; the reader turns
            // that flag back into null.
            if (value == null)
            {
                NetworkWriterExtensions.WriteBool(writer, false);
                return;
            }
            // The true flag tells the reader that the seven fields follow.
            NetworkWriterExtensions.WriteBool(writer, true);
            NetworkWriterExtensions.WriteInt(writer, value.CurrentGamePlayerCount);
            // The three enums are each written as a full int, so any value in the int range
            // survives the round trip.
            GeneratedNetworkCode._Write_GameType(writer, value.CurrentGameType);
            GeneratedNetworkCode._Write_CashType(writer, value.CurrentAmountType);
            GeneratedNetworkCode._Write_GameMode(writer, value.CurrentGameMode);
            NetworkWriterExtensions.WriteInt(writer, value.poolPoint);
            // The nested model is written inline, with no presence flag of its own, so the reader
            // always expects its five fields at this position.
            GeneratedNetworkCode._Write_TorriVik_JalmeLin_GameTableModel(writer, value._GameModeModel);
            // CurrentGameTable comes after the nested model, whose own Id is also a GameTable;
            // both use the same int encoding.
            GeneratedNetworkCode._Write_GameTable(writer, value.CurrentGameTable);
        }
        /// <summary>
        /// Writes the enum's underlying value as an int; _Read_GameType reverses it with a plain
        /// cast.
        /// </summary>
        public static void _Write_GameType(NetworkWriter writer, GameType value)
        {
            NetworkWriterExtensions.WriteInt(writer, (int)value);
        }
        /// <summary>
        /// Writes the enum as an int; paired with _Read_CashType.
        /// </summary>
        public static void _Write_CashType(NetworkWriter writer, CashType value)
        {
            NetworkWriterExtensions.WriteInt(writer, (int)value);
        }
        /// <summary>
        /// Writes the enum as an int; paired with _Read_GameMode.
        /// </summary>
        public static void _Write_GameMode(NetworkWriter writer, GameMode value)
        {
            NetworkWriterExtensions.WriteInt(writer, (int)value);
        }
        /// <summary>
        /// Writes five fields in order: Name (string), Id as a GameTable int, IsEnable (bool),
        /// BootAmount and PotAmount (ints). _Read_TorriVik_JalmeLin_GameTableModel reads them back
        /// in the same order.
        /// </summary>
        public static void _Write_TorriVik_JalmeLin_GameTableModel(NetworkWriter writer, TorriVik.JalmeLin.GameTableModel value)
        {
            NetworkWriterExtensions.WriteString(writer, value.Name);
            GeneratedNetworkCode._Write_GameTable(writer, value.Id);
            NetworkWriterExtensions.WriteBool(writer, value.IsEnable);
            NetworkWriterExtensions.WriteInt(writer, value.BootAmount);
            NetworkWriterExtensions.WriteInt(writer, value.PotAmount);
        }
        /// <summary>
        /// Shared by RummyGameData.CurrentGameTable and GameTableModel.Id, so changing this
        /// encoding changes both places at once.
        /// </summary>
        public static void _Write_GameTable(NetworkWriter writer, GameTable value)
        {
            NetworkWriterExtensions.WriteInt(writer, (int)value);
        }
        /// <summary>
        /// Reverses _Write_TorriVik_JalmeLin_RummyGameData: first the presence flag, then the seven
        /// fields in the same order they were written.
        /// </summary>
        public static TorriVik.JalmeLin.RummyGameData _Read_TorriVik_JalmeLin_RummyGameData(NetworkReader reader)
        {
            // A false flag means the writer was given null and wrote nothing more, so null is
            // returned without consuming further bytes.
            if (!NetworkReaderExtensions.ReadBool(reader))
            {
                return null;
            }
            // Built with the parameterless constructor, and then the seven serialized fields are
            // assigned. Any other member keeps whatever value the constructor gives it, since it
            // never travels over the network.
            TorriVik.JalmeLin.RummyGameData outValue = new TorriVik.JalmeLin.RummyGameData();
            outValue.CurrentGamePlayerCount = NetworkReaderExtensions.ReadInt(reader);
            outValue.CurrentGameType = GeneratedNetworkCode._Read_GameType(reader);
            outValue.CurrentAmountType = GeneratedNetworkCode._Read_CashType(reader);
            outValue.CurrentGameMode = GeneratedNetworkCode._Read_GameMode(reader);
            outValue.poolPoint = NetworkReaderExtensions.ReadInt(reader);
            // The nested model is read inline at the same position the writer placed it, just
            // before CurrentGameTable.
            outValue._GameModeModel = GeneratedNetworkCode._Read_TorriVik_JalmeLin_GameTableModel(reader);
            outValue.CurrentGameTable = GeneratedNetworkCode._Read_GameTable(reader);
            return outValue;
        }
        /// <summary>
        /// A plain cast with no validation; any int read, including one with no matching enum
        /// member, becomes a GameType value.
        /// </summary>
        public static GameType _Read_GameType(NetworkReader reader)
        {
            return (GameType)NetworkReaderExtensions.ReadInt(reader);
        }
        /// <summary>
        /// Unchecked cast of the int back to CashType.
        /// </summary>
        public static CashType _Read_CashType(NetworkReader reader)
        {
            return (CashType)NetworkReaderExtensions.ReadInt(reader);
        }
        /// <summary>
        /// Unchecked cast of the int back to GameMode.
        /// </summary>
        public static GameMode _Read_GameMode(NetworkReader reader)
        {
            return (GameMode)NetworkReaderExtensions.ReadInt(reader);
        }
        /// <summary>
        /// Reads Name, Id, IsEnable, BootAmount, PotAmount in write order; Id reuses
        /// _Read_GameTable, so it has the same int encoding as CurrentGameTable.
        /// </summary>
        public static TorriVik.JalmeLin.GameTableModel _Read_TorriVik_JalmeLin_GameTableModel(NetworkReader reader)
        {
            return new TorriVik.JalmeLin.GameTableModel{
            Name = NetworkReaderExtensions.ReadString(reader), 
            Id = GeneratedNetworkCode._Read_GameTable(reader), 
            IsEnable = NetworkReaderExtensions.ReadBool(reader), 
            BootAmount = NetworkReaderExtensions.ReadInt(reader), 
            PotAmount = NetworkReaderExtensions.ReadInt(reader)};
        }
        /// <summary>
        /// Unchecked int-to-enum cast shared by both GameTable fields.
        /// </summary>
        public static GameTable _Read_GameTable(NetworkReader reader)
        {
            return (GameTable)NetworkReaderExtensions.ReadInt(reader);
        }
        /// <summary>
        /// Delegates to the library's generic list writer, which serializes each string through the
        /// string writer registered in InitReadWriters.
        /// </summary>
        public static void _Write_List_string(NetworkWriter writer, System.Collections.Generic.List<string> value)
        {
            NetworkWriterExtensions.WriteList<string>(writer, value);
        }
        /// <summary>
        /// Delegates to the generic list reader; it relies on the string reader registered below,
        /// so InitReadWriters must have run first.
        /// </summary>
        public static System.Collections.Generic.List<string> _Read_List_string(NetworkReader reader)
        {
            return NetworkReaderExtensions.ReadList<string>(reader);
        }
        /// <summary>
        /// Unity calls this automatically before the first scene loads, so every slot is filled
        /// before any scene object can serialize data. Each assignment replaces the previous
        /// delegate for that type, so calling it again only re-registers the same methods.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitReadWriters()
        {
            // Writer<T>.write is a separate static field for each closed type T, so each line
            // registers the writer for exactly one type. Nullable variants get their own entries
            // because byte? and byte are distinct types.
            Writer<byte>.write = new System.Action<NetworkWriter, byte>(NetworkWriterExtensions.WriteByte);
            Writer<byte?>.write = new System.Action<NetworkWriter, byte?>(NetworkWriterExtensions.WriteByteNullable);
            Writer<sbyte>.write = new System.Action<NetworkWriter, sbyte>(NetworkWriterExtensions.WriteSByte);
            Writer<sbyte?>.write = new System.Action<NetworkWriter, sbyte?>(NetworkWriterExtensions.WriteSByteNullable);
            Writer<char>.write = new System.Action<NetworkWriter, char>(NetworkWriterExtensions.WriteChar);
            Writer<char?>.write = new System.Action<NetworkWriter, char?>(NetworkWriterExtensions.WriteCharNullable);
            Writer<bool>.write = new System.Action<NetworkWriter, bool>(NetworkWriterExtensions.WriteBool);
            Writer<bool?>.write = new System.Action<NetworkWriter, bool?>(NetworkWriterExtensions.WriteBoolNullable);
            Writer<short>.write = new System.Action<NetworkWriter, short>(NetworkWriterExtensions.WriteShort);
            Writer<short?>.write = new System.Action<NetworkWriter, short?>(NetworkWriterExtensions.WriteShortNullable);
            Writer<ushort>.write = new System.Action<NetworkWriter, ushort>(NetworkWriterExtensions.WriteUShort);
            Writer<ushort?>.write = new System.Action<NetworkWriter, ushort?>(NetworkWriterExtensions.WriteUShortNullable);
            Writer<int>.write = new System.Action<NetworkWriter, int>(NetworkWriterExtensions.WriteInt);
            Writer<int?>.write = new System.Action<NetworkWriter, int?>(NetworkWriterExtensions.WriteIntNullable);
            Writer<uint>.write = new System.Action<NetworkWriter, uint>(NetworkWriterExtensions.WriteUInt);
            Writer<uint?>.write = new System.Action<NetworkWriter, uint?>(NetworkWriterExtensions.WriteUIntNullable);
            Writer<long>.write = new System.Action<NetworkWriter, long>(NetworkWriterExtensions.WriteLong);
            Writer<long?>.write = new System.Action<NetworkWriter, long?>(NetworkWriterExtensions.WriteLongNullable);
            Writer<ulong>.write = new System.Action<NetworkWriter, ulong>(NetworkWriterExtensions.WriteULong);
            Writer<ulong?>.write = new System.Action<NetworkWriter, ulong?>(NetworkWriterExtensions.WriteULongNullable);
            Writer<float>.write = new System.Action<NetworkWriter, float>(NetworkWriterExtensions.WriteFloat);
            Writer<float?>.write = new System.Action<NetworkWriter, float?>(NetworkWriterExtensions.WriteFloatNullable);
            Writer<double>.write = new System.Action<NetworkWriter, double>(NetworkWriterExtensions.WriteDouble);
            Writer<double?>.write = new System.Action<NetworkWriter, double?>(NetworkWriterExtensions.WriteDoubleNullable);
            Writer<decimal>.write = new System.Action<NetworkWriter, decimal>(NetworkWriterExtensions.WriteDecimal);
            Writer<decimal?>.write = new System.Action<NetworkWriter, decimal?>(NetworkWriterExtensions.WriteDecimalNullable);
            // Strings, byte segments and byte arrays map to the library's length-aware writers,
            // the same ones the message writers above call directly.
            Writer<string>.write = new System.Action<NetworkWriter, string>(NetworkWriterExtensions.WriteString);
            Writer<System.ArraySegment<byte>>.write = new System.Action<NetworkWriter, System.ArraySegment<byte>>(NetworkWriterExtensions.WriteBytesAndSizeSegment);
            Writer<byte[]>.write = new System.Action<NetworkWriter, byte[]>(NetworkWriterExtensions.WriteBytesAndSize);
            // Unity value types and their nullable forms follow the same pattern as the
            // primitives: one slot per closed type.
            Writer<UnityEngine.Vector2>.write = new System.Action<NetworkWriter, UnityEngine.Vector2>(NetworkWriterExtensions.WriteVector2);
            Writer<UnityEngine.Vector2?>.write = new System.Action<NetworkWriter, UnityEngine.Vector2?>(NetworkWriterExtensions.WriteVector2Nullable);
            Writer<UnityEngine.Vector3>.write = new System.Action<NetworkWriter, UnityEngine.Vector3>(NetworkWriterExtensions.WriteVector3);
            Writer<UnityEngine.Vector3?>.write = new System.Action<NetworkWriter, UnityEngine.Vector3?>(NetworkWriterExtensions.WriteVector3Nullable);
            Writer<UnityEngine.Vector4>.write = new System.Action<NetworkWriter, UnityEngine.Vector4>(NetworkWriterExtensions.WriteVector4);
            Writer<UnityEngine.Vector4?>.write = new System.Action<NetworkWriter, UnityEngine.Vector4?>(NetworkWriterExtensions.WriteVector4Nullable);
            Writer<UnityEngine.Vector2Int>.write = new System.Action<NetworkWriter, UnityEngine.Vector2Int>(NetworkWriterExtensions.WriteVector2Int);
            Writer<UnityEngine.Vector2Int?>.write = new System.Action<NetworkWriter, UnityEngine.Vector2Int?>(NetworkWriterExtensions.WriteVector2IntNullable);
            Writer<UnityEngine.Vector3Int>.write = new System.Action<NetworkWriter, UnityEngine.Vector3Int>(NetworkWriterExtensions.WriteVector3Int);
            Writer<UnityEngine.Vector3Int?>.write = new System.Action<NetworkWriter, UnityEngine.Vector3Int?>(NetworkWriterExtensions.WriteVector3IntNullable);
            Writer<UnityEngine.Color>.write = new System.Action<NetworkWriter, UnityEngine.Color>(NetworkWriterExtensions.WriteColor);
            Writer<UnityEngine.Color?>.write = new System.Action<NetworkWriter, UnityEngine.Color?>(NetworkWriterExtensions.WriteColorNullable);
            Writer<UnityEngine.Color32>.write = new System.Action<NetworkWriter, UnityEngine.Color32>(NetworkWriterExtensions.WriteColor32);
            Writer<UnityEngine.Color32?>.write = new System.Action<NetworkWriter, UnityEngine.Color32?>(NetworkWriterExtensions.WriteColor32Nullable);
            Writer<UnityEngine.Quaternion>.write = new System.Action<NetworkWriter, UnityEngine.Quaternion>(NetworkWriterExtensions.WriteQuaternion);
            Writer<UnityEngine.Quaternion?>.write = new System.Action<NetworkWriter, UnityEngine.Quaternion?>(NetworkWriterExtensions.WriteQuaternionNullable);
            Writer<UnityEngine.Rect>.write = new System.Action<NetworkWriter, UnityEngine.Rect>(NetworkWriterExtensions.WriteRect);
            Writer<UnityEngine.Rect?>.write = new System.Action<NetworkWriter, UnityEngine.Rect?>(NetworkWriterExtensions.WriteRectNullable);
            Writer<UnityEngine.Plane>.write = new System.Action<NetworkWriter, UnityEngine.Plane>(NetworkWriterExtensions.WritePlane);
            Writer<UnityEngine.Plane?>.write = new System.Action<NetworkWriter, UnityEngine.Plane?>(NetworkWriterExtensions.WritePlaneNullable);
            Writer<UnityEngine.Ray>.write = new System.Action<NetworkWriter, UnityEngine.Ray>(NetworkWriterExtensions.WriteRay);
            Writer<UnityEngine.Ray?>.write = new System.Action<NetworkWriter, UnityEngine.Ray?>(NetworkWriterExtensions.WriteRayNullable);
            Writer<UnityEngine.Matrix4x4>.write = new System.Action<NetworkWriter, UnityEngine.Matrix4x4>(NetworkWriterExtensions.WriteMatrix4x4);
            Writer<UnityEngine.Matrix4x4?>.write = new System.Action<NetworkWriter, UnityEngine.Matrix4x4?>(NetworkWriterExtensions.WriteMatrix4x4Nullable);
            Writer<System.Guid>.write = new System.Action<NetworkWriter, System.Guid>(NetworkWriterExtensions.WriteGuid);
            Writer<System.Guid?>.write = new System.Action<NetworkWriter, System.Guid?>(NetworkWriterExtensions.WriteGuidNullable);
            // Scene object references are registered alongside plain values, so a field of one of
            // these types can be serialized through the same generic lookup.
            Writer<NetworkIdentity>.write = new System.Action<NetworkWriter, NetworkIdentity>(NetworkWriterExtensions.WriteNetworkIdentity);
            Writer<NetworkBehaviour>.write = new System.Action<NetworkWriter, NetworkBehaviour>(NetworkWriterExtensions.WriteNetworkBehaviour);
            Writer<UnityEngine.Transform>.write = new System.Action<NetworkWriter, UnityEngine.Transform>(NetworkWriterExtensions.WriteTransform);
            Writer<UnityEngine.GameObject>.write = new System.Action<NetworkWriter, UnityEngine.GameObject>(NetworkWriterExtensions.WriteGameObject);
            Writer<System.Uri>.write = new System.Action<NetworkWriter, System.Uri>(NetworkWriterExtensions.WriteUri);
            Writer<UnityEngine.Texture2D>.write = new System.Action<NetworkWriter, UnityEngine.Texture2D>(NetworkWriterExtensions.WriteTexture2D);
            Writer<UnityEngine.Sprite>.write = new System.Action<NetworkWriter, UnityEngine.Sprite>(NetworkWriterExtensions.WriteSprite);
            // Message writers from this class are registered after the library's own, so a message
            // whose field is a built-in type finds that type's writer already in place.
            Writer<TimeSnapshotMessage>.write = new System.Action<NetworkWriter, TimeSnapshotMessage>(GeneratedNetworkCode._Write_Mirror_TimeSnapshotMessage);
            Writer<ReadyMessage>.write = new System.Action<NetworkWriter, ReadyMessage>(GeneratedNetworkCode._Write_Mirror_ReadyMessage);
            Writer<NotReadyMessage>.write = new System.Action<NetworkWriter, NotReadyMessage>(GeneratedNetworkCode._Write_Mirror_NotReadyMessage);
            Writer<AddPlayerMessage>.write = new System.Action<NetworkWriter, AddPlayerMessage>(GeneratedNetworkCode._Write_Mirror_AddPlayerMessage);
            Writer<SceneMessage>.write = new System.Action<NetworkWriter, SceneMessage>(GeneratedNetworkCode._Write_Mirror_SceneMessage);
            // SceneOperation gets its own slot, so the one-byte encoding is used wherever the enum
            // is serialized generically, not only inside SceneMessage.
            Writer<SceneOperation>.write = new System.Action<NetworkWriter, SceneOperation>(GeneratedNetworkCode._Write_Mirror_SceneOperation);
            Writer<CommandMessage>.write = new System.Action<NetworkWriter, CommandMessage>(GeneratedNetworkCode._Write_Mirror_CommandMessage);
            Writer<RpcMessage>.write = new System.Action<NetworkWriter, RpcMessage>(GeneratedNetworkCode._Write_Mirror_RpcMessage);
            Writer<RpcBufferMessage>.write = new System.Action<NetworkWriter, RpcBufferMessage>(GeneratedNetworkCode._Write_Mirror_RpcBufferMessage);
            Writer<SpawnMessage>.write = new System.Action<NetworkWriter, SpawnMessage>(GeneratedNetworkCode._Write_Mirror_SpawnMessage);
            Writer<ChangeOwnerMessage>.write = new System.Action<NetworkWriter, ChangeOwnerMessage>(GeneratedNetworkCode._Write_Mirror_ChangeOwnerMessage);
            Writer<ObjectSpawnStartedMessage>.write = new System.Action<NetworkWriter, ObjectSpawnStartedMessage>(GeneratedNetworkCode._Write_Mirror_ObjectSpawnStartedMessage);
            Writer<ObjectSpawnFinishedMessage>.write = new System.Action<NetworkWriter, ObjectSpawnFinishedMessage>(GeneratedNetworkCode._Write_Mirror_ObjectSpawnFinishedMessage);
            Writer<ObjectDestroyMessage>.write = new System.Action<NetworkWriter, ObjectDestroyMessage>(GeneratedNetworkCode._Write_Mirror_ObjectDestroyMessage);
            Writer<ObjectHideMessage>.write = new System.Action<NetworkWriter, ObjectHideMessage>(GeneratedNetworkCode._Write_Mirror_ObjectHideMessage);
            Writer<EntityStateMessage>.write = new System.Action<NetworkWriter, EntityStateMessage>(GeneratedNetworkCode._Write_Mirror_EntityStateMessage);
            Writer<NetworkPingMessage>.write = new System.Action<NetworkWriter, NetworkPingMessage>(GeneratedNetworkCode._Write_Mirror_NetworkPingMessage);
            Writer<NetworkPongMessage>.write = new System.Action<NetworkWriter, NetworkPongMessage>(GeneratedNetworkCode._Write_Mirror_NetworkPongMessage);
            // The game model and its enums are registered too, so a value of any of these types
            // can be written generically with the same layout as the methods above.
            Writer<TorriVik.JalmeLin.RummyGameData>.write = new System.Action<NetworkWriter, TorriVik.JalmeLin.RummyGameData>(GeneratedNetworkCode._Write_TorriVik_JalmeLin_RummyGameData);
            Writer<GameType>.write = new System.Action<NetworkWriter, GameType>(GeneratedNetworkCode._Write_GameType);
            Writer<CashType>.write = new System.Action<NetworkWriter, CashType>(GeneratedNetworkCode._Write_CashType);
            Writer<GameMode>.write = new System.Action<NetworkWriter, GameMode>(GeneratedNetworkCode._Write_GameMode);
            Writer<TorriVik.JalmeLin.GameTableModel>.write = new System.Action<NetworkWriter, TorriVik.JalmeLin.GameTableModel>(GeneratedNetworkCode._Write_TorriVik_JalmeLin_GameTableModel);
            Writer<GameTable>.write = new System.Action<NetworkWriter, GameTable>(GeneratedNetworkCode._Write_GameTable);
            // The List<string> writer forwards to the generic list writer, which in turn needs the
            // string writer registered earlier in this method.
            Writer<System.Collections.Generic.List<string>>.write = new System.Action<NetworkWriter, System.Collections.Generic.List<string>>(GeneratedNetworkCode._Write_List_string);
            // The readers mirror the writer list above; a type whose writer changes must have its
            // reader slot here updated to match, or data written one way will be read another.
            Reader<byte>.read = new System.Func<NetworkReader, byte>(NetworkReaderExtensions.ReadByte);
            Reader<byte?>.read = new System.Func<NetworkReader, byte?>(NetworkReaderExtensions.ReadByteNullable);
            Reader<sbyte>.read = new System.Func<NetworkReader, sbyte>(NetworkReaderExtensions.ReadSByte);
            Reader<sbyte?>.read = new System.Func<NetworkReader, sbyte?>(NetworkReaderExtensions.ReadSByteNullable);
            Reader<char>.read = new System.Func<NetworkReader, char>(NetworkReaderExtensions.ReadChar);
            Reader<char?>.read = new System.Func<NetworkReader, char?>(NetworkReaderExtensions.ReadCharNullable);
            Reader<bool>.read = new System.Func<NetworkReader, bool>(NetworkReaderExtensions.ReadBool);
            Reader<bool?>.read = new System.Func<NetworkReader, bool?>(NetworkReaderExtensions.ReadBoolNullable);
            Reader<short>.read = new System.Func<NetworkReader, short>(NetworkReaderExtensions.ReadShort);
            Reader<short?>.read = new System.Func<NetworkReader, short?>(NetworkReaderExtensions.ReadShortNullable);
            Reader<ushort>.read = new System.Func<NetworkReader, ushort>(NetworkReaderExtensions.ReadUShort);
            Reader<ushort?>.read = new System.Func<NetworkReader, ushort?>(NetworkReaderExtensions.ReadUShortNullable);
            Reader<int>.read = new System.Func<NetworkReader, int>(NetworkReaderExtensions.ReadInt);
            Reader<int?>.read = new System.Func<NetworkReader, int?>(NetworkReaderExtensions.ReadIntNullable);
            Reader<uint>.read = new System.Func<NetworkReader, uint>(NetworkReaderExtensions.ReadUInt);
            Reader<uint?>.read = new System.Func<NetworkReader, uint?>(NetworkReaderExtensions.ReadUIntNullable);
            Reader<long>.read = new System.Func<NetworkReader, long>(NetworkReaderExtensions.ReadLong);
            Reader<long?>.read = new System.Func<NetworkReader, long?>(NetworkReaderExtensions.ReadLongNullable);
            Reader<ulong>.read = new System.Func<NetworkReader, ulong>(NetworkReaderExtensions.ReadULong);
            Reader<ulong?>.read = new System.Func<NetworkReader, ulong?>(NetworkReaderExtensions.ReadULongNullable);
            Reader<float>.read = new System.Func<NetworkReader, float>(NetworkReaderExtensions.ReadFloat);
            Reader<float?>.read = new System.Func<NetworkReader, float?>(NetworkReaderExtensions.ReadFloatNullable);
            Reader<double>.read = new System.Func<NetworkReader, double>(NetworkReaderExtensions.ReadDouble);
            Reader<double?>.read = new System.Func<NetworkReader, double?>(NetworkReaderExtensions.ReadDoubleNullable);
            Reader<decimal>.read = new System.Func<NetworkReader, decimal>(NetworkReaderExtensions.ReadDecimal);
            Reader<decimal?>.read = new System.Func<NetworkReader, decimal?>(NetworkReaderExtensions.ReadDecimalNullable);
            // String and byte readers come before the message readers that depend on them.
            Reader<string>.read = new System.Func<NetworkReader, string>(NetworkReaderExtensions.ReadString);
            Reader<byte[]>.read = new System.Func<NetworkReader, byte[]>(NetworkReaderExtensions.ReadBytesAndSize);
            Reader<System.ArraySegment<byte>>.read = new System.Func<NetworkReader, System.ArraySegment<byte>>(NetworkReaderExtensions.ReadBytesAndSizeSegment);
            Reader<UnityEngine.Vector2>.read = new System.Func<NetworkReader, UnityEngine.Vector2>(NetworkReaderExtensions.ReadVector2);
            Reader<UnityEngine.Vector2?>.read = new System.Func<NetworkReader, UnityEngine.Vector2?>(NetworkReaderExtensions.ReadVector2Nullable);
            Reader<UnityEngine.Vector3>.read = new System.Func<NetworkReader, UnityEngine.Vector3>(NetworkReaderExtensions.ReadVector3);
            Reader<UnityEngine.Vector3?>.read = new System.Func<NetworkReader, UnityEngine.Vector3?>(NetworkReaderExtensions.ReadVector3Nullable);
            Reader<UnityEngine.Vector4>.read = new System.Func<NetworkReader, UnityEngine.Vector4>(NetworkReaderExtensions.ReadVector4);
            Reader<UnityEngine.Vector4?>.read = new System.Func<NetworkReader, UnityEngine.Vector4?>(NetworkReaderExtensions.ReadVector4Nullable);
            Reader<UnityEngine.Vector2Int>.read = new System.Func<NetworkReader, UnityEngine.Vector2Int>(NetworkReaderExtensions.ReadVector2Int);
            Reader<UnityEngine.Vector2Int?>.read = new System.Func<NetworkReader, UnityEngine.Vector2Int?>(NetworkReaderExtensions.ReadVector2IntNullable);
            Reader<UnityEngine.Vector3Int>.read = new System.Func<NetworkReader, UnityEngine.Vector3Int>(NetworkReaderExtensions.ReadVector3Int);
            Reader<UnityEngine.Vector3Int?>.read = new System.Func<NetworkReader, UnityEngine.Vector3Int?>(NetworkReaderExtensions.ReadVector3IntNullable);
            Reader<UnityEngine.Color>.read = new System.Func<NetworkReader, UnityEngine.Color>(NetworkReaderExtensions.ReadColor);
            Reader<UnityEngine.Color?>.read = new System.Func<NetworkReader, UnityEngine.Color?>(NetworkReaderExtensions.ReadColorNullable);
            Reader<UnityEngine.Color32>.read = new System.Func<NetworkReader, UnityEngine.Color32>(NetworkReaderExtensions.ReadColor32);
            Reader<UnityEngine.Color32?>.read = new System.Func<NetworkReader, UnityEngine.Color32?>(NetworkReaderExtensions.ReadColor32Nullable);
            Reader<UnityEngine.Quaternion>.read = new System.Func<NetworkReader, UnityEngine.Quaternion>(NetworkReaderExtensions.ReadQuaternion);
            Reader<UnityEngine.Quaternion?>.read = new System.Func<NetworkReader, UnityEngine.Quaternion?>(NetworkReaderExtensions.ReadQuaternionNullable);
            Reader<UnityEngine.Rect>.read = new System.Func<NetworkReader, UnityEngine.Rect>(NetworkReaderExtensions.ReadRect);
            Reader<UnityEngine.Rect?>.read = new System.Func<NetworkReader, UnityEngine.Rect?>(NetworkReaderExtensions.ReadRectNullable);
            Reader<UnityEngine.Plane>.read = new System.Func<NetworkReader, UnityEngine.Plane>(NetworkReaderExtensions.ReadPlane);
            Reader<UnityEngine.Plane?>.read = new System.Func<NetworkReader, UnityEngine.Plane?>(NetworkReaderExtensions.ReadPlaneNullable);
            Reader<UnityEngine.Ray>.read = new System.Func<NetworkReader, UnityEngine.Ray>(NetworkReaderExtensions.ReadRay);
            Reader<UnityEngine.Ray?>.read = new System.Func<NetworkReader, UnityEngine.Ray?>(NetworkReaderExtensions.ReadRayNullable);
            Reader<UnityEngine.Matrix4x4>.read = new System.Func<NetworkReader, UnityEngine.Matrix4x4>(NetworkReaderExtensions.ReadMatrix4x4);
            Reader<UnityEngine.Matrix4x4?>.read = new System.Func<NetworkReader, UnityEngine.Matrix4x4?>(NetworkReaderExtensions.ReadMatrix4x4Nullable);
            Reader<System.Guid>.read = new System.Func<NetworkReader, System.Guid>(NetworkReaderExtensions.ReadGuid);
            Reader<System.Guid?>.read = new System.Func<NetworkReader, System.Guid?>(NetworkReaderExtensions.ReadGuidNullable);
            // Scene object reference readers mirror the reference writers registered above.
            Reader<NetworkIdentity>.read = new System.Func<NetworkReader, NetworkIdentity>(NetworkReaderExtensions.ReadNetworkIdentity);
            Reader<NetworkBehaviour>.read = new System.Func<NetworkReader, NetworkBehaviour>(NetworkReaderExtensions.ReadNetworkBehaviour);
            Reader<NetworkBehaviourSyncVar>.read = new System.Func<NetworkReader, NetworkBehaviourSyncVar>(NetworkReaderExtensions.ReadNetworkBehaviourSyncVar);
            Reader<UnityEngine.Transform>.read = new System.Func<NetworkReader, UnityEngine.Transform>(NetworkReaderExtensions.ReadTransform);
            Reader<UnityEngine.GameObject>.read = new System.Func<NetworkReader, UnityEngine.GameObject>(NetworkReaderExtensions.ReadGameObject);
            Reader<System.Uri>.read = new System.Func<NetworkReader, System.Uri>(NetworkReaderExtensions.ReadUri);
            Reader<UnityEngine.Texture2D>.read = new System.Func<NetworkReader, UnityEngine.Texture2D>(NetworkReaderExtensions.ReadTexture2D);
            Reader<UnityEngine.Sprite>.read = new System.Func<NetworkReader, UnityEngine.Sprite>(NetworkReaderExtensions.ReadSprite);
            // Message readers are taken from this class, so each slot holds the exact counterpart
            // of the writer registered for the same type.
            Reader<TimeSnapshotMessage>.read = new System.Func<NetworkReader, TimeSnapshotMessage>(GeneratedNetworkCode._Read_Mirror_TimeSnapshotMessage);
            Reader<ReadyMessage>.read = new System.Func<NetworkReader, ReadyMessage>(GeneratedNetworkCode._Read_Mirror_ReadyMessage);
            Reader<NotReadyMessage>.read = new System.Func<NetworkReader, NotReadyMessage>(GeneratedNetworkCode._Read_Mirror_NotReadyMessage);
            Reader<AddPlayerMessage>.read = new System.Func<NetworkReader, AddPlayerMessage>(GeneratedNetworkCode._Read_Mirror_AddPlayerMessage);
            Reader<SceneMessage>.read = new System.Func<NetworkReader, SceneMessage>(GeneratedNetworkCode._Read_Mirror_SceneMessage);
            // Reading a SceneOperation generically consumes one byte, matching the one-byte writer
            // registered for it.
            Reader<SceneOperation>.read = new System.Func<NetworkReader, SceneOperation>(GeneratedNetworkCode._Read_Mirror_SceneOperation);
            Reader<CommandMessage>.read = new System.Func<NetworkReader, CommandMessage>(GeneratedNetworkCode._Read_Mirror_CommandMessage);
            Reader<RpcMessage>.read = new System.Func<NetworkReader, RpcMessage>(GeneratedNetworkCode._Read_Mirror_RpcMessage);
            Reader<RpcBufferMessage>.read = new System.Func<NetworkReader, RpcBufferMessage>(GeneratedNetworkCode._Read_Mirror_RpcBufferMessage);
            Reader<SpawnMessage>.read = new System.Func<NetworkReader, SpawnMessage>(GeneratedNetworkCode._Read_Mirror_SpawnMessage);
            Reader<ChangeOwnerMessage>.read = new System.Func<NetworkReader, ChangeOwnerMessage>(GeneratedNetworkCode._Read_Mirror_ChangeOwnerMessage);
            Reader<ObjectSpawnStartedMessage>.read = new System.Func<NetworkReader, ObjectSpawnStartedMessage>(GeneratedNetworkCode._Read_Mirror_ObjectSpawnStartedMessage);
            Reader<ObjectSpawnFinishedMessage>.read = new System.Func<NetworkReader, ObjectSpawnFinishedMessage>(GeneratedNetworkCode._Read_Mirror_ObjectSpawnFinishedMessage);
            Reader<ObjectDestroyMessage>.read = new System.Func<NetworkReader, ObjectDestroyMessage>(GeneratedNetworkCode._Read_Mirror_ObjectDestroyMessage);
            Reader<ObjectHideMessage>.read = new System.Func<NetworkReader, ObjectHideMessage>(GeneratedNetworkCode._Read_Mirror_ObjectHideMessage);
            Reader<EntityStateMessage>.read = new System.Func<NetworkReader, EntityStateMessage>(GeneratedNetworkCode._Read_Mirror_EntityStateMessage);
            Reader<NetworkPingMessage>.read = new System.Func<NetworkReader, NetworkPingMessage>(GeneratedNetworkCode._Read_Mirror_NetworkPingMessage);
            Reader<NetworkPongMessage>.read = new System.Func<NetworkReader, NetworkPongMessage>(GeneratedNetworkCode._Read_Mirror_NetworkPongMessage);
            // Reading RummyGameData generically honours the presence flag and can therefore yield
            // null.
            Reader<TorriVik.JalmeLin.RummyGameData>.read = new System.Func<NetworkReader, TorriVik.JalmeLin.RummyGameData>(GeneratedNetworkCode._Read_TorriVik_JalmeLin_RummyGameData);
            Reader<GameType>.read = new System.Func<NetworkReader, GameType>(GeneratedNetworkCode._Read_GameType);
            Reader<CashType>.read = new System.Func<NetworkReader, CashType>(GeneratedNetworkCode._Read_CashType);
            Reader<GameMode>.read = new System.Func<NetworkReader, GameMode>(GeneratedNetworkCode._Read_GameMode);
            // GameTableModel and GameTable readers use the same field order and int encoding as
            // their registered writers.
            Reader<TorriVik.JalmeLin.GameTableModel>.read = new System.Func<NetworkReader, TorriVik.JalmeLin.GameTableModel>(GeneratedNetworkCode._Read_TorriVik_JalmeLin_GameTableModel);
            Reader<GameTable>.read = new System.Func<NetworkReader, GameTable>(GeneratedNetworkCode._Read_GameTable);
            // List<string> reading goes through the generic list reader and so depends on the
            // string reader set earlier in this same method.
            Reader<System.Collections.Generic.List<string>>.read = new System.Func<NetworkReader, System.Collections.Generic.List<string>>(GeneratedNetworkCode._Read_List_string);
        }

    }
}
