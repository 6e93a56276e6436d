/*
 * Models the attributes on a product and the payloads used to upsert them. ProductAttributeModel
 * copies the lookup attribute's description into its own property at construction.
 * ProductUpsertAttributeModel groups a product Id with a list of attribute upserts, each naming a
 * lookup attribute, a value and a type. Both payloads serialize with camel-case names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;

namespace Renvivik.Model.GARRALIA
{
	public class ProductAttributeModel
	{
		public ProductAttributeModel(string id, string type, int sortOrder, bool? mandatoryFlag, string? attributeValue, LookupAttributeSummaryModel lookupAttribute, string productAttributeId)
		{
			Id = id;
			Type = type;
			SortOrder = sortOrder;
			MandatoryFlag = mandatoryFlag;
			AttributeValue = attributeValue;
			LookupAttribute = lookupAttribute;
			ProductAttributeId = productAttributeId;
			// Must run after LookupAttribute is assigned. A null lookupAttribute throws here, and
			// the copied description does not track later changes.
			ProductAttributeDescription = LookupAttribute.Description;
		}

		public string Id { get; private set; }
		public string Type { get; private set; }
		public int SortOrder { get; private set; }
		public bool? MandatoryFlag { get; private set; }
		public string? AttributeValue { get; private set; }
		/// <summary>
		/// Typed nullable though the constructor takes a non-null value, so the compiler makes
		/// readers handle null.
		/// </summary>
		public LookupAttributeSummaryModel? LookupAttribute { get; private set; }
		public string? ProductAttributeDescription { get; private set; }
		public string ProductAttributeId { get; private set; }	
	}

	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class ProductAttributeUpsertModel
	{
		public ProductAttributeUpsertModel(string lookupAttributeId, string attributeValue, string type) => (LookupAttributeId, AttributeValue, Type) = (lookupAttributeId, attributeValue, type);
		
		public string LookupAttributeId { get; private set;}
		public string AttributeValue { get; private set; }
		public string Type { get; private set; }
	}

	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
	public class ProductUpsertAttributeModel
	{
		public ProductUpsertAttributeModel(string id, List<ProductAttributeUpsertModel> productAttributes) => (Id, ProductAttributes) = (id, productAttributes);

		public string Id { get; private set; }
		public List<ProductAttributeUpsertModel> ProductAttributes { get; private set; }
	}
}
