/*
 * Serializes a value to Bond compact binary and deserializes a new T from those bytes. The result
 * is wrapped in Bonded<T> for places that expect a bonded value.
 */
using Bond;

using Bond.Protocols;

using Bond.IO;





public static class pnSerialize<T>
{
    public static Bonded<T> doSerialization(T child)
    {


        var output = new Bond.IO.Safe.OutputBuffer(65536);

        var writer = new Bond.Protocols.CompactBinaryWriter<Bond.IO.Safe.OutputBuffer>(output);


        Serialize.To(writer, child);



        // convert to a blob and deserialize

        var input = new Bond.IO.Safe.InputBuffer(output.Data);

        var reader = new Bond.Protocols.CompactBinaryReader<Bond.IO.Safe.InputBuffer>(input);

        // deserialize

        return new Bond.Bonded<T>(Deserialize<T>.From(reader));

    }




}
