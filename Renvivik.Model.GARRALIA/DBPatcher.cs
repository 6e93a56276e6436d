using System.Collections.Generic;

namespace Renvivik.Model.GARRALIA
{
	// A product's attributes with the key and iv that decrypt its passwords
	public class DBPatcherModel
	{
		/// <summary>
		/// Key and iv are base64. If either is null, the password stays undecrypted and comes back
		/// null.
		/// </summary>
		public DBPatcherModel(string? key, string? iv, List<ProductAttributeModel> productAttributes) => (Key, Iv, ProductAttributes) = (key, iv, productAttributes);

		public string? Key { get; private set; }
		public string? Iv { get; private set; }
		public List<ProductAttributeModel> ProductAttributes { get; private set; }
	}

	/// <summary>
	/// Fields read from product attributes; each is null when its attribute is missing.
	/// </summary>
	public class DBPatcherDetails
	{
		public string? DatabaseName { get; set; }
		public string? DatabaseServer { get; set; }
		public string? SQLUserName { get; set; }
		public string? SQLUserPassword { get; set; }
	}
}
