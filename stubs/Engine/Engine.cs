// Stand-in for the calculation engine that Parietal talks to (not to be had here): binds the four
// sockets on 127.0.0.1 and speaks the add-in's protocol; Kinds.cs computes each kind.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bond;
using Bond.IO.Safe;
using Bond.Protocols;
using NetMQ;
using NetMQ.Sockets;
using pn;

namespace Engine
{
    public partial class Engine : IDisposable
    {
        class Job
        {
            public Request request;
            public Kind kind;
            public volatile Status status = Status.waiting;
            public ModelOut result;
            public readonly CancellationTokenSource cancel = new CancellationTokenSource();
        }

        readonly PullSocket requests = new PullSocket();
        readonly RouterSocket coeval = new RouterSocket(), async = new RouterSocket(), survey = new RouterSocket();
        readonly List<Job> jobs = new List<Job>();
        readonly Thread loop;
        volatile bool stopping;

        /// <summary>Kinds of the work requests received, in order (pings included).</summary>
        public readonly List<Kind> Received = new List<Kind>();

        public Engine(string host = "127.0.0.1")
        {
            requests.Bind($"tcp://{host}:11555");
            coeval.Bind($"tcp://{host}:11556");
            async.Bind($"tcp://{host}:11557");
            survey.Bind($"tcp://{host}:11558");
            // Reads and writes one message first, so that the first ping is not slowed by compiling that code.
            var warm = new Request { polyModel = new Bonded<PolyModel>(new PolyModel { child = new Bonded<Stub>(new Stub()) }) };
            Unmarshal<Request>.From(new InputBuffer(Encode(warm).Data)).polyModel.Deserialize().child.Deserialize();
            Encode(new Response { polyResult = new Bonded<PolyResult>(new PolyResult { child = new Bonded<O_Stub>(new O_Stub()) }) });
            loop = new Thread(Loop) { IsBackground = true };
            loop.Start();
        }

        static void Main()
        {
            using (new Engine())
            {
                Console.WriteLine("Engine stand-in listening on 127.0.0.1:11555-11558; Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        void Loop()
        {
            while (!stopping)
                if (requests.TryReceiveFrameBytes(TimeSpan.FromMilliseconds(50), out var bytes))
                    try { Handle(Unmarshal<Request>.From(new InputBuffer(new ArraySegment<byte>(bytes)))); }
                    catch (Exception e) { Console.Error.WriteLine("engine: " + e.Message); }
        }

        void Handle(Request request)
        {
            var model = request.polyModel.Deserialize().child;
            var spec = model.Deserialize();
            Job job;
            lock (jobs) job = jobs.FirstOrDefault(j => j.request.profile.txn_id == request.profile.find_id);
            switch (request.profile.reason)
            {
                case Reason.ping: // pn.lm leaves the profile's default reason: a request answered at once
                case Reason.work:
                    lock (Received) Received.Add(spec.kind);
                    if (!spec.is_async) { Send(coeval, request, Compute(spec.kind, model, new CancellationTokenSource())); break; }
                    job = new Job { request = request, kind = spec.kind };
                    request.profile.time_of_request = DateTime.UtcNow.ToString("u");
                    lock (jobs) jobs.Add(job);
                    Task.Run(() =>
                    {
                        job.status = Status.working;
                        job.result = Compute(spec.kind, model, job.cancel);
                        job.status = job.cancel.IsCancellationRequested ? Status.cancelled : Status.completed;
                    });
                    break;
                case Reason.info:
                    var reply = new Survey { route = request.route };
                    lock (jobs) reply.items.AddRange(jobs.Select(j => new SurveyItem { txn_id = j.request.profile.txn_id, kind = j.kind, status = j.status, time_of_request = j.request.profile.time_of_request }));
                    Send(survey, request.route.addr_dest, reply);
                    break;
                case Reason.cancel:
                    job?.cancel.Cancel();
                    break;
                case Reason.freemem:
                    lock (jobs) jobs.RemoveAll(j => j.status == Status.completed || j.status == Status.cancelled);
                    break;
                case Reason.fetch:
                    var done = job != null && (job.status == Status.completed || job.status == Status.cancelled);
                    if (done) request.profile.txn_id = job.request.profile.txn_id;
                    Send(async, request, done ? job.result : new O_Stub { kind = Kind.DFLT, method = "stale ticket" });
                    break;
            }
        }

        /// <summary>Computes one kind, timing it; input it cannot use comes back as the result's error.</summary>
        static ModelOut Compute(Kind kind, IBonded<ModelSpec> model, CancellationTokenSource cancel)
        {
            var clock = Stopwatch.StartNew();
            ModelOut result;
            try
            {
                result = Kinds.TryGetValue(kind, out var compute) ? compute(model, cancel) : throw new InputException("kind " + kind + " is not computed by the engine stand-in");
            }
            catch (Exception e)
            {
                result = new ModelOut { error = e.Message };
            }
            result.kind = kind;
            result.source = "engine stand-in";
            result.engine_cpu_time = (uint)clock.ElapsedMilliseconds;
            return result;
        }

        void Send<T>(RouterSocket socket, Request request, T result) where T : ModelOut
        {
            var response = new Response { route = request.route, profile = request.profile };
            response.profile.status = Status.completed;
            response.polyResult = new Bonded<PolyResult>(new PolyResult { child = new Bonded<T>(result) });
            Send(socket, request.route.addr_dest, response);
        }

        static OutputBuffer Encode<T>(T message)
        {
            var output = new OutputBuffer(4096);
            Marshal.To(new CompactBinaryWriter<OutputBuffer>(output), message);
            return output;
        }

        static void Send<T>(RouterSocket socket, string identity, T message) =>
            socket.SendMoreFrame(Encoding.ASCII.GetBytes(identity)).SendFrame(Encode(message).Data.ToArray());

        public void Dispose()
        {
            stopping = true;
            loop.Join();
            lock (jobs) jobs.ForEach(j => j.cancel.Cancel());
            foreach (var s in new NetMQSocket[] { requests, coeval, async, survey }) { s.Options.Linger = TimeSpan.Zero; s.Dispose(); }
        }
    }

    /// <summary>Input the engine cannot use: the message goes back as the result's error.</summary>
    public class InputException : Exception
    {
        public InputException(string message) : base(message) { }
    }
}
