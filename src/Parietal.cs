/*
 * Excel add-in entry point that exchanges requests with a separate engine over ZeroMQ. One PUSH
 * socket sends requests, and three DEALER sockets receive replies under identities built from one
 * random client id. Excel calls AutoOpen to connect the sockets and AutoClose to close them and
 * then terminate their shared context. The lm worksheet function wraps an OLS request in nested
 * serialized layers and pushes it. It then polls the reply socket without blocking, keeps only the
 * reply whose transaction id matches, and returns the result block under a header row.
 */
using System;
using System.Linq;

using System.Windows.Forms;
using Microsoft.CSharp.RuntimeBinder;

using ExcelDna.Integration;
using ZeroMQ;
using System.Net.Sockets;
using System.Threading;

public static class Parietal {

    private static ZContext ctx = new ZContext();
    /// <summary>
    /// Generated once when the class initializes, so every address below shares the same prefix for
    /// the life of the add-in.
    /// </summary>
    private static string clientId = H_General.GenerateUuid();

    public static ZSocket sockPush = new ZSocket(ctx, ZSocketType.PUSH);
    public static ZSocket sockCoeval = new ZSocket(ctx, ZSocketType.DEALER);
    public static ZSocket sockAsync = new ZSocket(ctx, ZSocketType.DEALER);
    public static ZSocket sockSurvey = new ZSocket(ctx, ZSocketType.DEALER);

    public static string addrOrgn = clientId + "-origin";
    public static string addrDest = clientId + "-target";
    public static string addrDestSurvey = clientId + "-SurveyTarget";

    public static void InitZmq() {
        try {
            sockPush.Connect("tcp://localhost:11555");

            // sockCoeval and sockAsync both use addrDest as identity, which lm also sends as the
            // route's addr_dest; ZeroMQ only applies an identity that is set before Connect.
            sockCoeval.IdentityString = addrDest;
            sockCoeval.Connect("tcp://127.0.0.1:11556");

            sockAsync.IdentityString = addrDest;
            sockAsync.Connect("tcp://127.0.0.1:11557");

            sockSurvey.IdentityString = addrDestSurvey;
            sockSurvey.Connect("tcp://127.0.0.1:11558");
        }
        catch {
            // Any exception while connecting is caught and shown in this message box, so AutoOpen
            // still returns normally.
            MessageBox.Show("Do you have Microsoft VC++ runtime installed? Please install vc_redist.x86.exe for 32bit Office and vc_redist.x64.exe for 64bit Office.");
        }
    }

    public static void DestroyZMQ() {
        sockPush.Close();
        sockCoeval.Close();
        sockAsync.Close();
        sockSurvey.Close();

        // The context is terminated only after every socket is closed, since ZeroMQ context
        // termination waits for open sockets.
        ctx.Terminate();
    }

    public class MyAddIn : IExcelAddIn {

        public void AutoOpen() {
            InitZmq();
        }

        public void AutoClose() {
            DestroyZMQ();
        }
    }


    [ExcelFunction(
        Name = "pn.lm",
        Category = "stats",
        Description = "ordinary least squares regression",
        IsVolatile = false)]
    public static object lm(
        [ExcelArgument(Name = "Y", Description = "object[,]")] double[,] Y,
        [ExcelArgument(Name = "X", Description = "object[,]")] double[,] X,
        [ExcelArgument(Name = "add_intercept", Description = "bool")] object add_intercept,
        [ExcelArgument(Name = "alpha", Description = "double")] object alpha
    ) {
        //default values of optional arguments
        if (add_intercept is ExcelMissing) add_intercept = true;
        if (alpha is ExcelMissing) alpha = 0.05;

        //bound alpha to [0,1]
        if ((double)alpha < 0) alpha = 0d;
        // An alpha of 1.5 becomes 1, and -0.2 becomes 0.
        if ((double)alpha > 1) alpha = 1d;

        /* Enveloping */
        pn.Request request = new pn.Request {
            route = { addr_orgn = Parietal.addrOrgn, addr_dest = Parietal.addrDest },
            profile = { txn_id = H_General.GenerateUuid(), find_id = "" },
        };

        //inner message 
        var child = new pn.Lm {
            is_async = false,
            kind = pn.Kind.OLS,
            Y = H_Numeric.dblArr2dToBondMtx(Y),
            X = H_Numeric.dblArr2dToBondMtx(X),
            add_intercept = (bool)add_intercept,
            alpha = (double)alpha
        };
        // There are two layers: the Lm bytes go into PolyModel.child, and the PolyModel bytes go
        // into the request. The reply is unwrapped the same way, where Deserialize() reads the
        // child's kind before Deserialize<pn.O_lm>() reads the concrete type.
        var polyModel = new pn.PolyModel();
        polyModel.child = pnSerialize<pn.Lm>.doSerialization(child);

        //enveloping: convert child to bytes, then put child bytes into envelope's instance array 
        request.polyModel = pnSerialize<pn.PolyModel>.doSerialization(polyModel);

        //outer marshaling
        var ms = pnMarshal.doMarshaling(request);
        // Offset and Count limit the frame to the bytes the marshaled buffer actually holds.
        ZFrame frame = new ZFrame(ms.Data.Array, ms.Data.Offset, ms.Data.Count);
        Parietal.sockPush.Send(frame);

        /* Unenveloping */
        // https://stackoverflow.com/questions/35213860/how-to-receive-a-stream-of-bytes-with-zero-mq-dotnet
        ms.Position = 0;

        ZError error;
        // 10000 tries with a sleep of at least 1 ms each mean at least about ten seconds pass
        // before the #VALUE! return at the end.
        int max_attempts = 10000;
        int millisec_delay = 1;

        for (int i = 0; i < max_attempts; i++) {
            //receive client response
            //DONTWAIT to ensure we don't hang up excel
            var zret = Parietal.sockCoeval.ReceiveFrame(ZSocketFlags.DontWait, out error);
            if (error == ZError.None) {
                var (resultMeta, resultEnvelope) = H_Zmq.UnpackZfResponse(ref zret);

                // A reply to another request (a late engine check, a call that timed out) is
                // passed over, and polling goes on for this call's own reply.
                if (resultMeta.profile.txn_id != request.profile.txn_id) continue;

                // A matching reply of any other kind stops polling and reaches the #VALUE! return.
                if (resultEnvelope.child.Deserialize().kind != pn.Kind.OLS) break;

                var msg = resultEnvelope.child.Deserialize<pn.O_lm>();

                // An engine error is returned as the cell's value.
                if (msg.error != null) return msg.error;

                int nr = (int)msg.results_block.RowCount;
                int nc = (int)msg.results_block.ColumnCount;
                var vals = H_Numeric.bond_matrix_to_array2d(msg.results_block);

                // The headers fill columns 0 to 3, so the block needs at least four columns; a
                // block of 3 rows by 4 columns becomes a 4-by-4 table.
                var results = new object[nr + 1, nc];
                results[0, 0] = "Coef";
                results[0, 1] = "SE";
                results[0, 2] = "tStat";
                results[0, 3] = "pVal";

                for (int r = 0; r < nr; r++)
                    for (int c = 0; c < nc; c++)
                        results[r + 1, c] = vals[r, c];

                //udf ArrayReSizer
                return udfs.ArrayResizer.Resize(results);
            }
            else {
                // EAGAIN only means no frame has arrived yet. ETERM means the context is shutting
                // down and ends the call, while any other error just retries after the sleep.
                if (error != ZError.EAGAIN) {
                    // ETERM - quitting
                    if (error == ZError.ETERM) return ExcelError.ExcelErrorValue;
                }
            }

            //wait a millisecond before trying again
            Thread.Sleep(millisec_delay);
        }

        return ExcelError.ExcelErrorValue;
    }
}
