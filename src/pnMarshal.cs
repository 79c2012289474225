/*
 * Encodes a pn.Request in Bond compact binary with Marshal.To, which also records the protocol.
 * The returned buffer's Data holds the bytes.
 */
using Bond;

using Bond.Protocols;

using Bond.IO;


public static class pnMarshal
{

    public static Bond.IO.Safe.OutputBuffer doMarshaling(pn.Request pld )
    {


        var output = new Bond.IO.Safe.OutputBuffer(65536);

        var writer = new Bond.Protocols.CompactBinaryWriter<Bond.IO.Safe.OutputBuffer>(output);


        Marshal.To(writer, pld);


        return output;


    }




}
