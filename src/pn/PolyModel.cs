using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class PolyModel
    {
       [Id(0)] public IBonded<ModelSpec> child { get; set; }
        public PolyModel() : this("pn.PolyModel", "PolyModel") {}

        protected PolyModel(string fullName, string name)
        {
            child = Bonded<ModelSpec>.Empty;
        }
    }
}
