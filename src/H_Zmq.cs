/*
 * Checks whether the engine is up and receives its replies over ZeroMQ, using sockets and
 * addresses held in Parietal. CheckIfEngineIsUp builds a Bond Request whose polyModel wraps a
 * serialized Stub, marshals it and sends it on the shared push socket. ReceiveFromEngine then
 * polls one of three receive sockets without blocking. ReceiveReplyTo skips coeval frames until
 * one carries the wanted txn_id. The Unpack methods turn a frame back into Bond objects, reading
 * from the frame's current position.
 */
using Bond;
using Bond.IO.Safe;
using pn;
using System;
using static H_General;
using ZeroMQ;
using System.Threading;
using System.Windows.Forms;

public static class H_Zmq
{
    /// <summary>
    /// Chooses which Parietal socket ReceiveFromEngine polls.
    /// </summary>
    public enum ReceiveFrom
    {
        Coeval,
        Async,
        Survey
    }

    /// <summary>
    /// Returns true if any frame arrives on the coeval socket within 100 polls, whatever that
    /// frame's txn_id.
    /// </summary>
    public static Boolean CheckIfEngineIsUp()
    {
        Request req = new Request
        {
            route = { addr_orgn = Parietal.addrOrgn, addr_dest = Parietal.addrDest },
            profile = { txn_id = GenerateUuid(), find_id = "", reason = Reason.work }
        };

        // The payload is nested: the Stub is serialized into polyModel.child, then polyModel into
        // req.polyModel, so the receiver must unwrap it in that order.
        Stub stub = new Stub { is_async = false, kind = Kind.DFLT };
        PolyModel polyModel = new PolyModel();
        polyModel.child = pnSerialize<Stub>.doSerialization(stub);
        req.polyModel = pnSerialize<PolyModel>.doSerialization(polyModel);

        OutputBuffer outBuffer = pnMarshal.doMarshaling(req);
        // Offset and Count limit the frame to the marshaled bytes rather than the whole backing
        // array.
        ZFrame sendFrame = new ZFrame(outBuffer.Data.Array, outBuffer.Data.Offset, outBuffer.Data.Count);
        Parietal.sockPush.Send(sendFrame);
        outBuffer.Position = 0L;

        // With about 1 ms of sleep per empty poll, 100 tries waits roughly 100 ms.
        return ReceiveFromEngine(ReceiveFrom.Coeval, 100).Item1;
    }

    /// <summary>
    /// Polls without blocking and returns (true, frame) on the first success. It returns (false,
    /// null) on ETERM or once tries run out, so tries of 0 gives false at once. An undefined
    /// ReceiveFrom value shows a message and, with error set to None, returns (true, empty frame).
    /// </summary>
    public static (bool, ZFrame) ReceiveFromEngine(ReceiveFrom receiveFrom, int tries)
    {
        ZError error;
        for(int i = 0; i < tries; i++)
        {
            ZFrame replyFrame = new ZFrame();
            switch(receiveFrom)
            {
                case ReceiveFrom.Coeval:
                    replyFrame = Parietal.sockCoeval.ReceiveFrame(ZSocketFlags.DontWait, out error);
                    break;
                case ReceiveFrom.Async:
                    replyFrame = Parietal.sockAsync.ReceiveFrame(ZSocketFlags.DontWait, out error);
                    break;
                case ReceiveFrom.Survey:
                    replyFrame = Parietal.sockSurvey.ReceiveFrame(ZSocketFlags.DontWait, out error);
                    break;
                default:
                    MessageBox.Show("ReceiveFromEngine: Invalid host specified.");
                    error = ZError.None;
                    break;
            }
            //=========================================================================
            if(error == ZError.None)
            {
                return (true, replyFrame);
            }
            // EAGAIN under DontWait means nothing is queued yet.
            if(error == ZError.EAGAIN)
            {
                Thread.Sleep(1);
                continue;
            }
            // ETERM means the context is terminating, so polling stops early.
            if(error == ZError.ETERM)
            {
                return (false, null);
            }
            // Any other error still uses up a try.
            Thread.Sleep(1);
        }
        return (false, null);

    }

    /// <summary>
    /// Polls the coeval socket as ReceiveFromEngine does, passing over replies to other requests (a
    /// late engine check, a call that timed out) until the reply to txn_id arrives. The frame
    /// comes back rewound, to be read from its start.
    /// </summary>
    public static (bool, ZFrame) ReceiveReplyTo(string txn_id, int tries)
    {
        var (status, frame) = ReceiveFromEngine(ReceiveFrom.Coeval, tries);
        // Each skipped frame starts a fresh ReceiveFromEngine call with the full tries count, so
        // the total wait can exceed tries polls.
        while (status && UnpackZfResponse(ref frame).Item1.profile.txn_id != txn_id)
            (status, frame) = ReceiveFromEngine(ReceiveFrom.Coeval, tries);
        if (status) frame.Position = 0;
        return (status, frame);
    }

    /// <summary>
    /// Reads the frame's remaining bytes, which advances its position (hence ref). It unmarshals
    /// the Response, then deserializes its bonded polyResult field.
    /// </summary>
    public static (Response, PolyResult) UnpackZfResponse(ref ZFrame zf)
    {
        Byte[] bytesArray = zf.Read();
        InputBuffer receivedBuffer = new InputBuffer(new ArraySegment<Byte>(bytesArray));
        Response rep = Unmarshal<Response>.From(receivedBuffer);
        PolyResult polyResult = rep.polyResult.Deserialize<PolyResult>();

        return (rep, polyResult);
    }

    /// <summary>
    /// Works like UnpackZfResponse but with no inner payload to unwrap.
    /// </summary>
    public static Survey UnpackZfSurvey(ref ZFrame zf)
    {
        Byte[] bytesArray = zf.Read();
        InputBuffer receivedBuffer = new InputBuffer(new ArraySegment<Byte>(bytesArray));
        return Unmarshal<Survey>.From(receivedBuffer);
    }

}
