namespace CALLAZA.BANKA.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;
		internal Resources()
		{
		}
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(global::CALLAZA.BANKA.Properties.Resources.resourceMan, null))
				{
					global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("CALLAZA.BANKA.Properties.Resources", typeof(global::CALLAZA.BANKA.Properties.Resources).Assembly);
					global::CALLAZA.BANKA.Properties.Resources.resourceMan = resourceManager;
				}
				return global::CALLAZA.BANKA.Properties.Resources.resourceMan;
			}
		}
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return global::CALLAZA.BANKA.Properties.Resources.resourceCulture;
			}
			set
			{
				global::CALLAZA.BANKA.Properties.Resources.resourceCulture = value;
			}
		}
	}
}
