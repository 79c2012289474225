using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class Request
    {
        [Id(0)] public Route route { get; set; }
        [Id(1)] public Profile profile { get; set; }
        [Id(2)] public IBonded<PolyModel> polyModel { get; set; }
        public Request() : this("pn.Request", "Request") {}

        protected Request(string fullName, string name)
        {
            route = new Route();
            profile = new Profile();
            polyModel = Bonded<PolyModel>.Empty;
        }
    }
}
