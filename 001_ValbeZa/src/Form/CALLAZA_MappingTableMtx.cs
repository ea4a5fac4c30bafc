/*
 * Stores a table name, a field name and the CALLAZA_MappingMtx passed in as parent. All three are
 * set only in the constructor and exposed read-only.
 */
namespace CALLAZA.Base.Form
{
	public class CALLAZA_MappingTableMtx
	{
		#region "Properties"

		private CALLAZA_MappingMtx callaza_i_clsMappingMtx;
		/// <summary>
		/// The constructor always overwrites these empty defaults, so passing null leaves the
		/// property null.
		/// </summary>
		private string callaza_i_sTableName = "";
		private string callaza_i_sFieldName = "";

		public CALLAZA_MappingTableMtx(string callaza_a_sTableName, string callaza_a_sFieldName, CALLAZA_MappingMtx callaza_a_clsMappingMtx)
		{
			callaza_i_clsMappingMtx = callaza_a_clsMappingMtx;
			callaza_i_sTableName = callaza_a_sTableName;
			callaza_i_sFieldName = callaza_a_sFieldName;
		}

		public CALLAZA_MappingMtx CALLAZA_p_ParentCollection
		{
			get
			{
				return this.callaza_i_clsMappingMtx;
			}
		}

		public string CALLAZA_p_TableName
		{
			get
			{
				return this.callaza_i_sTableName;
			}
		}

		public string CALLAZA_p_FieldName
		{
			get
			{
				return this.callaza_i_sFieldName;
			}
		}



		#endregion
	}
}
