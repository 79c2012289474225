/*
 * These tests marshal messages with Bond and read them back, checking that the doubly serialized
 * model and result payloads keep their kind and fields. The response test packs a compact-binary
 * Response into a ZFrame and unpacks it with H_Zmq.UnpackZfResponse, the same path engine replies
 * take.
 */
using System;
using System.Linq;
using Bond;
using Bond.IO.Safe;
using Bond.Protocols;
using pn;
using Xunit;
using ZeroMQ;

public class MessagesTests
{
    [Fact]
    public void LmRequestKeepsKindAndFieldsThroughMarshaling()
    {
        var request = new Request { route = { addr_dest = Parietal.addrDest }, profile = { txn_id = "t1" } };
        var lm = new Lm { kind = Kind.OLS, Y = H_Numeric.dblArr2dToBondMtx(new double[,] { { 1 }, { 2 } }),
            X = H_Numeric.dblArr2dToBondMtx(new double[,] { { 3, 4 }, { 5, 6 } }), add_intercept = false, alpha = 0.1 };
        request.polyModel = pnSerialize<PolyModel>.doSerialization(new PolyModel { child = pnSerialize<Lm>.doSerialization(lm) });

        // The request is marshaled to bytes, then read back from a fresh input buffer and
        // unwrapped one layer at a time.
        var read = Unmarshal<Request>.From(new InputBuffer(pnMarshal.doMarshaling(request).Data));
        var child = read.polyModel.Deserialize().child;

        Assert.Equal(Parietal.addrDest, read.route.addr_dest);
        Assert.Equal(Kind.OLS, child.Deserialize().kind);
        var back = child.Deserialize<Lm>();
        // {{3, 4}, {5, 6}} comes back as 3, 5, 4, 6, so matrix values are stored column by column.
        Assert.Equal(new[] { 3.0, 5, 4, 6 }, back.X.Values);
        Assert.Equal(2ul, back.X.ColumnCount);
        Assert.False(back.add_intercept);
        Assert.Equal(0.1, back.alpha);
    }

    [Fact]
    public void ResponseFrameUnpacksToItsResult()
    {
        var result = new O_lm { kind = Kind.OLS, rsq = 0.5, results_block = H_Numeric.dblArr2dToBondMtx(new double[,] { { 1, 2, 3, double.NaN } }) };
        var response = new Response { profile = { txn_id = "t2" },
            polyResult = pnSerialize<PolyResult>.doSerialization(new PolyResult { child = pnSerialize<O_lm>.doSerialization(result) }) };
        var output = new OutputBuffer(16);
        Marshal.To(new CompactBinaryWriter<OutputBuffer>(output), response);
        // The frame copies exactly the written segment of the output buffer, starting at its
        // offset.
        var frame = new ZFrame(output.Data.Array, output.Data.Offset, output.Data.Count);

        var (meta, poly) = H_Zmq.UnpackZfResponse(ref frame);

        Assert.Equal("t2", meta.profile.txn_id);
        Assert.Equal(Kind.OLS, poly.child.Deserialize().kind);
        var back = poly.child.Deserialize<O_lm>();
        Assert.Equal(0.5, back.rsq);
        // A NaN entry must survive the round trip through the bond matrix.
        Assert.True(double.IsNaN((double)H_Numeric.bond_matrix_to_array2d(back.results_block)[0, 3]));
    }
}
