#pragma warning disable 1591

namespace pn
{
	using System.Collections.Generic;
	using Bond;

	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Matrix<T>
	{
		[Bond.Id(0)]
		[Bond.Type(typeof(List<Bond.Tag.classT>))]
		public List<T> Values { get; set; }
		[Bond.Id(1)]
		public ulong RowCount { get; set; }
		[Bond.Id(2)]
		public ulong ColumnCount { get; set; }
		public Matrix() : this("pn.Matrix", "Matrix") {}

		protected Matrix(string fullName, string name)
		{
			Values = new List<T>();
		}
	}

	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Pair<T1, T2>
	{
		[Bond.Id(0)]
		[Bond.Type(typeof(Bond.Tag.classT))]
		public T1 first { get; set; }
		[Bond.Id(1)]
		[Bond.Type(typeof(Bond.Tag.classT))]
		public T2 second { get; set; }
		            
		public Pair() : this("pn.Pair", "Pair") {}

		protected Pair(string fullName, string name)
		{
			first = Bond.GenericFactory.Create<T1>();
			second = Bond.GenericFactory.Create<T2>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class ModelSpec
	{
		[Bond.Id(0)]
		public Kind kind { get; set; }
		[Bond.Id(1)]
		public bool is_async { get; set; }
		public ModelSpec() : this("pn.ModelSpec", "ModelSpec") {}

		protected ModelSpec(string fullName, string name)
		{
			kind = Kind.DFLT;
			is_async = false;
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Stub : ModelSpec
	{
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Cvlasso : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> Y { get; set; }
		            
		[Bond.Id(1)]
		public Matrix<double> X { get; set; }
		            
		[Bond.Id(2)]
		public bool standardize { get; set; }
		[Bond.Id(3)]
		[Bond.Type(typeof(Bond.Tag.nullable<Matrix<double>>))]
		public Matrix<double> opt_weights { get; set; }
		[Bond.Id(4)]
		public uint kfolds { get; set; }
		[Bond.Id(5)]
		public uint points_on_path { get; set; }
		[Bond.Id(6)]
		public List<string> y_labels { get; set; }
		[Bond.Id(7)]
		public List<string> x_labels { get; set; }
		[Bond.Id(8)]
		public uint timeout_minutes { get; set; }

		public Cvlasso() : this("pn.Cvlasso", "Cvlasso") {}

		protected Cvlasso(string fullName, string name)
		{
			Y = new Matrix<double>();
			X = new Matrix<double>();
			y_labels = new List<string>();
			x_labels = new List<string>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Cvridge : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> Y { get; set; }
		            
		[Bond.Id(1)]
		public Matrix<double> X { get; set; }
		            
		[Bond.Id(2)]
		public uint kfolds { get; set; }
		[Bond.Id(3)]
		public uint points_on_path { get; set; }
		[Bond.Id(4)]
		public List<string> y_labels { get; set; }
		[Bond.Id(5)]
		public List<string> x_labels { get; set; }
		[Bond.Id(6)]
		public uint timeout_minutes { get; set; }

		public Cvridge() : this("pn.Cvridge", "Cvridge") {}

		protected Cvridge(string fullName, string name)
		{
			Y = new Matrix<double>();
			X = new Matrix<double>();
			y_labels = new List<string>();
			x_labels = new List<string>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class GarchMcmc : ModelSpec
	{
		[Bond.Id(0)]
		public List<double> Residuals { get; set; }
		[Bond.Id(1)]
		public GarchMcmcSpec spec { get; set; }
		[Bond.Id(2)]
		public uint draws { get; set; }
		[Bond.Id(3)]
		public uint burnin { get; set; }
		[Bond.Id(4)]
		public uint timeout_minutes { get; set; }

		public GarchMcmc() : this("pn.GarchMcmc", "GarchMcmc") {}

		protected GarchMcmc(string fullName, string name)
		{
			Residuals = new List<double>();
			spec = GarchMcmcSpec.p1q1;
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Stovol : ModelSpec
	{
		[Bond.Id(0)]
		public List<double> Residuals { get; set; }
		[Bond.Id(1)]
		public StovolSpec spec { get; set; }
		[Bond.Id(2)]
		public uint draws { get; set; }
		[Bond.Id(3)]
		public uint burnin { get; set; }
		[Bond.Id(4)]
		public uint timeout_minutes { get; set; }

		public Stovol() : this("pn.Stovol", "Stovol") {}

		protected Stovol(string fullName, string name)
		{
			Residuals = new List<double>();
			spec = StovolSpec.sv1;
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class EncodeOneHot : ModelSpec
	{
		            
		[Bond.Id(0)]
		public Pair<List<string>, Matrix<string>> categorical_container { get; set; }
		            
		[Bond.Id(1)]
		public Pair<List<string>, Matrix<double>> numerical_container { get; set; }
		[Bond.Id(2)]
		public bool to_lower { get; set; }
		[Bond.Id(3)]
		public string missing_identifier { get; set; }
		[Bond.Id(4)]
		public uint max_cols { get; set; }

		public EncodeOneHot() : this("pn.EncodeOneHot", "EncodeOneHot") {}

		protected EncodeOneHot(string fullName, string name)
		{
			categorical_container = new Pair<List<string>, Matrix<string>>();
			numerical_container = new Pair<List<string>, Matrix<double>>();
			to_lower = true;
			missing_identifier = "NA";
			max_cols = 500;
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Ar : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> Y { get; set; }
		[Bond.Id(1)]
		public uint lags { get; set; }

		public Ar() : this("pn.Ar", "Ar") {}

		protected Ar(string fullName, string name)
		{
			Y = new Matrix<double>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Lm : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> Y { get; set; }
		            
		[Bond.Id(1)]
		public Matrix<double> X { get; set; }
		[Bond.Id(2)]
		public bool add_intercept { get; set; }
		[Bond.Id(3)]
		public double alpha { get; set; }
		[Bond.Id(4)]
		public List<string> y_labels { get; set; }
		[Bond.Id(5)]
		public List<string> x_labels { get; set; }

		public Lm() : this("pn.Lm", "Lm") {}

		protected Lm(string fullName, string name)
		{
			Y = new Matrix<double>();
			X = new Matrix<double>();
			add_intercept = true;
			alpha = 0.05;
			y_labels = new List<string>();
			x_labels = new List<string>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Ridge : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> Y { get; set; }
		            
		[Bond.Id(1)]
		public Matrix<double> X { get; set; }
		[Bond.Id(2)]
		public double alpha { get; set; }
		[Bond.Id(3)]
		public List<string> y_labels { get; set; }
		[Bond.Id(4)]
		public List<string> x_labels { get; set; }

		public Ridge() : this("pn.Ridge", "Ridge") {}

		protected Ridge(string fullName, string name)
		{
			Y = new Matrix<double>();
			X = new Matrix<double>();
			y_labels = new List<string>();
			x_labels = new List<string>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Lasso : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> Y { get; set; }
		            
		[Bond.Id(1)]
		public Matrix<double> X { get; set; }
		[Bond.Id(2)]
		[Bond.Type(typeof(Bond.Tag.nullable<Matrix<double>>))]
		public Matrix<double> opt_weights { get; set; }
		[Bond.Id(3)]
		public double lambda { get; set; }
		[Bond.Id(4)]
		public double alpha { get; set; }
		[Bond.Id(5)]
		public bool standardize { get; set; }
		[Bond.Id(6)]
		public List<string> y_labels { get; set; }
		[Bond.Id(7)]
		public List<string> x_labels { get; set; }

		public Lasso() : this("pn.Lasso", "Lasso") {}

		protected Lasso(string fullName, string name)
		{
			Y = new Matrix<double>();
			X = new Matrix<double>();
			y_labels = new List<string>();
			x_labels = new List<string>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Garch : ModelSpec
	{
		[Bond.Id(0)]
		public List<double> Residuals { get; set; }
		[Bond.Id(1)]
		public uint ArchOrder { get; set; }
		[Bond.Id(2)]
		public uint GarchOrder { get; set; }
		[Bond.Id(3)]
		public MethodOpt method_opt { get; set; }
		[Bond.Id(4)]
		public double xtol { get; set; }

		public Garch() : this("pn.Garch", "Garch") {}

		protected Garch(string fullName, string name)
		{
			Residuals = new List<double>();
			method_opt = MethodOpt.SBPLX;
			xtol = 0.0001;
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Autocor : ModelSpec
	{
		[Bond.Id(0)]
		public List<double> Values { get; set; }

		public Autocor() : this("pn.Autocor", "Autocor") {}

		protected Autocor(string fullName, string name)
		{
			Values = new List<double>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class JohansenTest : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> Y { get; set; }
		[Bond.Id(1)]
		public JohansenModel model { get; set; }
		[Bond.Id(2)]
		public JohansenTestType test_type { get; set; }
		[Bond.Id(3)]
		public uint lags { get; set; }
		[Bond.Id(4)]
		public double alpha { get; set; }
		[Bond.Id(5)]
		public List<string> labels { get; set; }

		public JohansenTest() : this("pn.JohansenTest", "JohansenTest") {}

		protected JohansenTest(string fullName, string name)
		{
			Y = new Matrix<double>();
			model = JohansenModel.H1;
			test_type = JohansenTestType.Trace;
			labels = new List<string>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Cca : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> X { get; set; }
		            
		[Bond.Id(1)]
		public Matrix<double> Y { get; set; }
		            
		[Bond.Id(2)]
		public List<string> x_labels { get; set; }
		            
		[Bond.Id(3)]
		public List<string> y_labels { get; set; }

		public Cca() : this("pn.Cca", "Cca") {}

		protected Cca(string fullName, string name)
		{
			X = new Matrix<double>();
			Y = new Matrix<double>();
			x_labels = new List<string>();
			y_labels = new List<string>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Plsr : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> X { get; set; }
		            
		[Bond.Id(1)]
		public Matrix<double> Y { get; set; }
		[Bond.Id(2)]
		public uint ComponentCount { get; set; }
		[Bond.Id(3)]
		public List<string> x_labels { get; set; }
		[Bond.Id(4)]
		public List<string> y_labels { get; set; }

		public Plsr() : this("pn.Plsr", "Plsr") {}

		protected Plsr(string fullName, string name)
		{
			X = new Matrix<double>();
			Y = new Matrix<double>();
			x_labels = new List<string>();
			y_labels = new List<string>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Svd : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> X { get; set; }
		[Bond.Id(1)]
		public uint ComponentCount { get; set; }
		[Bond.Id(2)]
		public bool center { get; set; }
		[Bond.Id(3)]
		public SvdMethod method { get; set; }

		public Svd() : this("pn.Svd", "Svd") {}

		protected Svd(string fullName, string name)
		{
			X = new Matrix<double>();
			method = SvdMethod.BDC;
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Nmf : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> X { get; set; }
		[Bond.Id(1)]
		public ushort ComponentCount { get; set; }
		[Bond.Id(2)]
		public uint max_iter { get; set; }
		[Bond.Id(3)]
		public NmfMethod method { get; set; }

		public Nmf() : this("pn.Nmf", "Nmf") {}

		protected Nmf(string fullName, string name)
		{
			X = new Matrix<double>();
			method = NmfMethod.ALS;
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Pca : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> X { get; set; }
		[Bond.Id(1)]
		public uint ComponentCount { get; set; }
		[Bond.Id(2)]
		public bool center { get; set; }

		public Pca() : this("pn.Pca", "Pca") {}

		protected Pca(string fullName, string name)
		{
			X = new Matrix<double>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class Qr : ModelSpec
	{
		[Bond.Id(0)]
		public Matrix<double> X { get; set; }

		public Qr() : this("pn.Qr", "Qr") {}

		protected Qr(string fullName, string name)
		{
			X = new Matrix<double>();
		}
	}
	[Bond.Schema]
	[System.CodeDom.Compiler.GeneratedCode("gbc", "0.12.1.0")]
	public class ProcrustesSpec
	{
		[Bond.Id(0)]
		public bool has_value { get; set; }
		[Bond.Id(1)]
		public ProcrustesType procrustes_type { get; set; }
		[Bond.Id(2)]
		public Matrix<double> target { get; set; }

		public ProcrustesSpec() : this("pn.ProcrustesSpec", "ProcrustesSpec") {}

		protected ProcrustesSpec(string fullName, string name)
		{
			procrustes_type = ProcrustesType.oblique;
			target = new Matrix<double>();
		}
	}
}
#pragma warning restore 1591
