using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class PolyResult
    {
        [Id(0)] public IBonded<ModelOut> child { get; set; }

        public PolyResult() : this("pn.PolyResult", "PolyResult") {}

        protected PolyResult(string fullName, string name)
        {
            child = Bonded<ModelOut>.Empty;
        }        
    }
}
