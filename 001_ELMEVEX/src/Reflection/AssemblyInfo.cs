using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using ELMEVEX.Utils;

namespace ELMEVEX.Reflection {
	/// <summary>
	/// Предоставляет сведения об Assembly
	/// </summary>
	public class AssemblyInfo {
		public AssemblyInfo() {
			this.Assembly = Assembly.GetCallingAssembly();
		}
		public AssemblyInfo(Assembly assembly) {
			this.Assembly = assembly;
		}

		/// <summary>
		/// Assembly, о котором представлены сведения
		/// </summary>
		public Assembly Assembly { get; }
		/// <summary>
		/// Полное имя Assembly, включая имя, версию, цифровой код, язык
		/// </summary>
		public String FullName {
			get { return this.Assembly.FullName; }
		}
		/// <summary>
		/// Простое имя Assembly (без версии, цифрового кода, языка)
		/// </summary>
		public String Name {
			get { return this.Assembly.GetName().Name; }
		}
		/// <summary>
		/// Цифровой код Assembly
		/// </summary>
		public String PublicKeyToken {
			get {
				string fullName = this.Assembly.FullName;
				const string pktag = "PublicKeyToken=";
				return fullName.Substring(fullName.LastIndexOf(pktag) + pktag.Length);
			}
		}
		/// <summary>
		/// Заголовок, указанный для Assembly (AssemblyTitleAttribute)
		/// </summary>
		public String Title {
			get {
				AssemblyTitleAttribute title = this.Assembly.TryGetFirstAttribute<AssemblyTitleAttribute>();
				return title?.Title;
			}
		}
		/// <summary>
		/// Версия, указанная для Assembly (AssemblyVersionAttribute)
		/// </summary>
		public Version Version {
			get { return this.Assembly.GetName().Version; }
		}
		/// <summary>
		/// Описание, указанное для Assembly (AssemblyDescriptionAttribute)
		/// </summary>
		public String Description {
			get {
				AssemblyDescriptionAttribute description = this.Assembly.TryGetFirstAttribute<AssemblyDescriptionAttribute>();
				return description?.Description;
			}
		}
		/// <summary>
		/// Наименование продукта, указанное для Assembly (AssemblyProductAttribute)
		/// </summary>
		public String Product {
			get {
				AssemblyProductAttribute product = this.Assembly.TryGetFirstAttribute<AssemblyProductAttribute>();
				return product?.Product;
			}
		}
		/// <summary>
		/// Торговая марка, указанная для Assembly (AssemblyTrademarkAttribute)
		/// </summary>
		public String Trademark {
			get {
				AssemblyTrademarkAttribute trademark = this.Assembly.TryGetFirstAttribute<AssemblyTrademarkAttribute>();
				return trademark?.Trademark;
			}
		}
		/// <summary>
		/// Авторские права, указанные для Assembly (AssemblyCopyrightAttribute)
		/// </summary>
		public String Copyright {
			get {
				AssemblyCopyrightAttribute copyright = this.Assembly.TryGetFirstAttribute<AssemblyCopyrightAttribute>();
				return copyright?.Copyright;
			}
		}
		/// <summary>
		/// Организация, указанные для Assembly (AssemblyCompanyAttribute)
		/// </summary>
		public String Company {
			get {
				AssemblyCompanyAttribute company = this.Assembly.TryGetFirstAttribute<AssemblyCompanyAttribute>();
				return company?.Company;
			}
		}
		/// <summary>
		/// Дата и время сборки Assembly (на основании версии)
		/// </summary>
		public DateTime? BuildDataTimeFromVersion {
			get { return TryGetAssemblyBuildDataTimeFromVersion(this.Version); }
		}
		/// <summary>
		/// Собрана ли Assembly в отладочной конфигурации (DebuggableAttribute)
		/// </summary>
		public bool IsDebugBuild {
			get {
				return this.Assembly.GetCustomAttributes(false)
					.OfType<DebuggableAttribute>().Select(da => da.IsJITTrackingEnabled).FirstOrDefault();
			}
		}

		public override string ToString() {
			StringBuilder b = new StringBuilder();
			b.Append(DataHelper.FirstNotNullOrEmptyWhiteSpace(this.Title, this.Product, this.Assembly.IsDynamic ? "Dynamic Library" : this.Name));
			b.Append(" v. ");
			b.Append(this.Version.ToString());
			return b.ToString();
		}
		public static DateTime? TryGetAssemblyBuildDataTimeFromVersion(string version) {
			if(string.IsNullOrEmpty(version))
				return null;
			Version v;
			if(!Version.TryParse(version, out v))
				return null;
			return TryGetAssemblyBuildDataTimeFromVersion(v);
		}
		/// <summary>
		/// Получить дату сборки из версии
		/// </summary>
		public static DateTime? TryGetAssemblyBuildDataTimeFromVersion(Version version) {
			if(version == null || version.Build == 0)
				return null;
			DateTime buildDate = new DateTime(2000, 1, 1);
			buildDate = buildDate.ToLocalTime();
			return buildDate.Add(new TimeSpan(TimeSpan.TicksPerDay * version.Build + 2 * TimeSpan.TicksPerSecond * version.Revision));
		}
	}
}
