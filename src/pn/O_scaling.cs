using System.CodeDom.Compiler;
using System.Collections.Generic;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_scaling : ModelOut
    {
        [Id(0)] public List<string> labels { get; set; }
        [Id(1)] public List<double> lambdas { get; set; }
        [Id(2)] public List<double> logliks { get; set; }
        [Id(3)] public Matrix<double> M { get; set; }
        public O_scaling() : this("pn.O_scaling", "O_scaling") {}

        protected O_scaling(string fullName, string name)
        {
            labels = new List<string>();
            lambdas = new List<double>();
            logliks = new List<double>();
            M = new Matrix<double>();
        }
    }
}
