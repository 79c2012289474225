// Stand-in for Microsoft Bond (no registry here serves it): the members Parietal calls, with the
// encoding handed to Newtonsoft.Json. A bonded field carries the whole object it holds, so it can be
// read as its declared base type or as the derived type that was written.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bond
{
    [AttributeUsage(AttributeTargets.All)] public sealed class SchemaAttribute : Attribute { }
    /// <summary>
    /// The id is ignored: fields are written by name, so renaming one changes the encoding here,
    /// while Bond encodes by id and not by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)] public sealed class IdAttribute : Attribute { public IdAttribute(ushort id) { } }
    [AttributeUsage(AttributeTargets.All)] public sealed class TypeAttribute : Attribute { public TypeAttribute(Type type) { } }

    namespace Tag
    {
        public abstract class classT { }
        public abstract class nullable<T> { }
    }

    public interface IBonded { U Deserialize<U>(); }
    public interface IBonded<out T> : IBonded { T Deserialize(); }

    public class Bonded<T> : IBonded<T>
    {
        internal readonly JToken payload;
        internal Bonded(JToken payload) { this.payload = payload; }
        public Bonded(T value) : this(JToken.FromObject(value, Json.Serializer)) { }
        public static Bonded<T> Empty => new Bonded<T>(new JObject());
        public T Deserialize() => Deserialize<T>();
        public U Deserialize<U>() => payload.ToObject<U>(Json.Serializer);
    }

    public static class GenericFactory
    {
        public static T Create<T>() => typeof(T) == typeof(string) ? (T)(object)"" : Activator.CreateInstance<T>();
    }

    static class Json
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new BondedConverter() }
        });

        internal static byte[] Write(object value) => Encoding.UTF8.GetBytes(JToken.FromObject(value, Serializer).ToString(Formatting.None));
        internal static T Read<T>(ArraySegment<byte> data) => JToken.Parse(Encoding.UTF8.GetString(data.Array, data.Offset, data.Count)).ToObject<T>(Serializer);
    }

    /// <summary>Writes a bonded field as the payload it holds; reads it back into a Bonded of the field's type.</summary>
    class BondedConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => typeof(IBonded).IsAssignableFrom(t);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            ((JToken)value.GetType().GetField("payload", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(value)).WriteTo(writer);

        public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
        {
            var held = (t.IsInterface ? t : t.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IBonded<>))).GetGenericArguments()[0];
            return Activator.CreateInstance(typeof(Bonded<>).MakeGenericType(held), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { JToken.Load(reader) }, null);
        }
    }

    public static class Serialize
    {
        public static void To<O, T>(Protocols.CompactBinaryWriter<O> writer, T value) where O : IO.Safe.OutputBuffer => writer.output.Write(Json.Write(value));
    }

    public static class Deserialize<T>
    {
        public static T From<I>(Protocols.CompactBinaryReader<I> reader) where I : IO.Safe.InputBuffer => Json.Read<T>(reader.input.data);
    }

    /// <summary>Marshaling writes a protocol header before the payload, as Bond's does.</summary>
    public static class Marshal
    {
        /// <summary>
        /// After this two-byte header comes JSON, not Bond's compact binary encoding, so bytes
        /// marshaled by Bond itself cannot be read here.
        /// </summary>
        internal static readonly byte[] Header = Encoding.ASCII.GetBytes("CB");

        public static void To<O, T>(Protocols.CompactBinaryWriter<O> writer, T value) where O : IO.Safe.OutputBuffer
        {
            writer.output.Write(Header);
            Serialize.To(writer, value);
        }
    }

    public static class Unmarshal<T>
    {
        public static T From(IO.Safe.InputBuffer input)
        {
            var d = input.data;
            if (d.Count < 2 || d.Array[d.Offset] != Marshal.Header[0] || d.Array[d.Offset + 1] != Marshal.Header[1])
                throw new InvalidOperationException("Unmarshal: no protocol header");
            return Json.Read<T>(new ArraySegment<byte>(d.Array, d.Offset + 2, d.Count - 2));
        }
    }

    namespace IO.Safe
    {
        public class OutputBuffer
        {
            byte[] buffer;
            public OutputBuffer(int length = 65536) { buffer = new byte[length]; }
            public long Position { get; set; }
            public ArraySegment<byte> Data => new ArraySegment<byte>(buffer, 0, (int)Position);

            internal void Write(byte[] bytes)
            {
                if (Position + bytes.Length > buffer.Length) Array.Resize(ref buffer, Math.Max(buffer.Length * 2, (int)Position + bytes.Length));
                Array.Copy(bytes, 0, buffer, Position, bytes.Length);
                Position += bytes.Length;
            }
        }

        public class InputBuffer
        {
            internal readonly ArraySegment<byte> data;
            public InputBuffer(ArraySegment<byte> data) { this.data = data; }
        }
    }

    namespace IO.Unsafe { static class Namespace { } } // named by the generated pn classes; nothing in it is called

    namespace Protocols
    {
        public class CompactBinaryWriter<O>
        {
            internal readonly O output;
            public CompactBinaryWriter(O output) { this.output = output; }
        }

        public class CompactBinaryReader<I>
        {
            internal readonly I input;
            public CompactBinaryReader(I input) { this.input = input; }
        }
    }
}
