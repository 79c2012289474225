using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class Profile
    {
        [Id(0)] public string txn_id { get; set; } = "";
        [Id(1)] public string find_id { get; set; } = "";
        [Id(2)] public Status status { get; set; } = Status.waiting;
        [Id(3)] public Reason reason { get; set; } = Reason.ping;
        [Id(4)] public string time_of_request { get; set; } = "";
        public Profile() : this("pn.Profile", "Profile") {}

        protected Profile(string fullName, string name) {}
    }
}
