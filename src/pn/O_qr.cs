using System;
using System.CodeDom.Compiler;
using Bond;
using Bond.Protocols;
using Bond.IO.Unsafe;

namespace pn
{ 
    [Schema]
    [GeneratedCode("gbc", "0.12.1.0")]
    public class O_qr : ModelOut
    {
        [Id(0)] public Matrix<Double> Q { get; set; }
        [Id(1)] public Matrix<Double> R { get; set; }
        public O_qr() : this("pn.O_qr", "O_qr") {}

        protected O_qr(string fullName, string name)
        {
            Q = new Matrix<double>();
            R = new Matrix<double>();
        }
    }
}
