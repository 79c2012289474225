using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class Route
    {
        [Id(0)] public string addr_orgn { get; set; } = "";
        [Id(1)] public string addr_dest { get; set; } = "";
        public Route() : this("pn.Route", "Route") {}

        protected Route(string fullName, string name) {}
    }
}
