// Stand-in for Mirror's NetworkWriter/NetworkReader, Writer<T>/Reader<T> and their pools (no Mirror here): a byte buffer with a position.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Mirror
{
    // Runs the registrations of GeneratedNetworkCode.InitReadWriters once, before the first Writer<T>/Reader<T> is used.
    static class ReadWriterRegistry
    {
        static bool registered;

        internal static void Ensure()
        {
            if (registered) return;
            registered = true;
            Type generated = typeof(ReadWriterRegistry).Assembly.GetType("Mirror.GeneratedNetworkCode");
            MethodInfo init = generated?.GetMethod("InitReadWriters", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            init?.Invoke(null, null);
        }

        // Reads a value of a type known only at run time, through the reader registered for it.
        internal static object Read(NetworkReader reader, Type type)
        {
            var read = typeof(Reader<>).MakeGenericType(type).GetField("read").GetValue(null) as Delegate;
            if (read == null) throw new InvalidOperationException("No reader registered for " + type);
            try { return read.DynamicInvoke(reader); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }
    }

    public static class Writer<T>
    {
        public static Action<NetworkWriter, T> write;
        /// <summary>
        /// Mirror fills these delegates from its weaver-generated registration code at startup; in
        /// this stub, the first use of Writer&lt;T&gt; or Reader&lt;T&gt; runs
        /// GeneratedNetworkCode.InitReadWriters once through ReadWriterRegistry.
        /// </summary>
        static Writer() { ReadWriterRegistry.Ensure(); }
    }

    public static class Reader<T>
    {
        public static Func<NetworkReader, T> read;
        static Reader() { ReadWriterRegistry.Ensure(); }
    }

    public class NetworkWriter
    {
        byte[] buffer = new byte[64];
        public int Position;

        public void Reset() { Position = 0; }

        internal void WriteRaw(byte[] data, int offset, int count)
        {
            if (Position + count > buffer.Length) Array.Resize(ref buffer, Math.Max(buffer.Length * 2, Position + count));
            Buffer.BlockCopy(data, offset, buffer, Position, count);
            Position += count;
        }

        // Writes the low `size` bytes of `bits`, least significant first.
        internal void WriteBits(ulong bits, int size)
        {
            if (Position + size > buffer.Length) Array.Resize(ref buffer, Math.Max(buffer.Length * 2, Position + size));
            for (int i = 0; i < size; i++) buffer[Position++] = (byte)(bits >> (8 * i));
        }

        public void Write<T>(T value)
        {
            Action<NetworkWriter, T> write = Writer<T>.write;
            // Here a type with no registered writer throws InvalidOperationException; Mirror logs
            // an error and writes nothing.
            if (write == null) throw new InvalidOperationException("No writer registered for " + typeof(T));
            write(this, value);
        }

        public byte[] ToArray()
        {
            var data = new byte[Position];
            Buffer.BlockCopy(buffer, 0, data, 0, Position);
            return data;
        }
    }

    public class NetworkReader
    {
        ArraySegment<byte> data;
        public int Position;

        public NetworkReader(byte[] bytes) : this(new ArraySegment<byte>(bytes)) { }
        public NetworkReader(ArraySegment<byte> segment) { data = segment; }

        public int Remaining { get { return data.Count - Position; } }

        internal ArraySegment<byte> ReadSegment(int count)
        {
            if (count < 0 || count > Remaining) throw new System.IO.EndOfStreamException("ReadBytes out of range: " + count + " bytes wanted, " + Remaining + " left");
            var segment = new ArraySegment<byte>(data.Array, data.Offset + Position, count);
            Position += count;
            return segment;
        }

        internal ulong ReadBits(int size)
        {
            ArraySegment<byte> bytes = ReadSegment(size);
            ulong bits = 0;
            for (int i = 0; i < size; i++) bits |= (ulong)bytes.Array[bytes.Offset + i] << (8 * i);
            return bits;
        }

        public T Read<T>()
        {
            Func<NetworkReader, T> read = Reader<T>.read;
            // Here a type with no registered reader throws InvalidOperationException; Mirror logs
            // an error and returns default(T).
            if (read == null) throw new InvalidOperationException("No reader registered for " + typeof(T));
            return read(this);
        }
    }

    public class NetworkWriterPooled : NetworkWriter, IDisposable
    {
        public void Dispose() { NetworkWriterPool.Return(this); }
    }

    public static class NetworkWriterPool
    {
        static readonly Stack<NetworkWriterPooled> pool = new Stack<NetworkWriterPooled>();

        public static NetworkWriterPooled Get()
        {
            NetworkWriterPooled writer = pool.Count > 0 ? pool.Pop() : new NetworkWriterPooled();
            writer.Reset();
            return writer;
        }

        public static void Return(NetworkWriterPooled writer)
        {
            if (writer != null && !pool.Contains(writer)) pool.Push(writer);
        }
    }
}
