/*
 * Wraps the product endpoints of the API: listing, fetching, creating, updating and deleting
 * products, and reading an environment's database-patcher product. Each write serializes its model
 * with Json.NET into a UTF-8 JSON body and sends it through the shared APIManager. It returns the
 * response value only when the status matches the one expected for that call, and null otherwise.
 * GetDBPatcherDetails builds on GetDBPatcherProduct and flattens its attribute list into
 * connection details. It decrypts the stored password with the key and IV carried by the same
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Renvivik.Exception.GARRALIA;
using Renvivik.Model.GARRALIA;
using Renvivik.Utilities.GARRALIA;
using Newtonsoft.Json;

namespace Renvivik.Manager.GARRALIA
{
    public class ProductManager
    {
        private readonly APIManager _apiManager;

        /// <summary>
        /// The list comes from Values, not Value; any status other than 200 yields null rather than
        /// an empty list.
        /// </summary>
        public async Task<List<ProductModel>> GetProducts(string groupId, string organisationId, string environmentId)
        {
            var url = "groups/" + groupId + "/organisations/" + organisationId + "/environments/" + environmentId + "/products";
            var products = await _apiManager.Get<ProductModel>(url);
            return products.Status == 200 ? products.Values : null;
        }

        /// <summary>
        /// Returns null when the model has no Key or Iv, or has no attribute coded SQLUserPassword
        /// with a value. Otherwise it decrypts the stored value with an Encryption built from that
        /// key and IV. ProductAttributes must not be null here, and GetDBPatcherDetails checks this
        /// first.
        /// </summary>
        private string ExtractDBPatcherSQLUserPassword(DBPatcherModel dbPatcherModel)
        {
            if (dbPatcherModel.Key == null || dbPatcherModel.Iv == null)
            {
                return null;
            }

            var attribute = dbPatcherModel.ProductAttributes.FirstOrDefault(p => p?.LookupAttribute?.Code == "SQLUserPassword");
            if (attribute?.AttributeValue == null)
            {
                return null;
            }

            var encryptor = new Encryption(dbPatcherModel.Key, dbPatcherModel.Iv);
            return encryptor.Decrypt(attribute.AttributeValue);
        }

        /// <summary>
        /// An APIException from the request is swallowed, so a missing patcher product or a failed
        /// call gives null; unlike the other getters, this one returns Value without checking the
        /// status code.
        /// </summary>
        public async Task<DBPatcherModel> GetDBPatcherProduct(string groupId, string organisationId, string environmentId)
        {
            var url = "groups/" + groupId + "/organisations/" + organisationId + "/environments/" + environmentId + "/dbPatcher";
            APIModel<DBPatcherModel> dbPatcher = null;
            try
            {
                dbPatcher = await _apiManager.Get<DBPatcherModel>(url);
            }
            catch (APIException)
            {
            }
            return dbPatcher?.Value;
        }

        public async Task<DBPatcherDetails> GetDBPatcherDetails(string groupId, string organisationId, string environmentId)
        {
            var dbPatcher = await GetDBPatcherProduct(groupId, organisationId, environmentId);
            if (dbPatcher?.ProductAttributes == null)
            {
                return null;
            }

            // Each field takes the value of the first attribute with the matching code, so an
            // absent attribute leaves that field null instead of failing.
            return new DBPatcherDetails
            {
                DatabaseName = dbPatcher.ProductAttributes.FirstOrDefault(p => p?.LookupAttribute?.Code == "DatabaseName")?.AttributeValue,
                DatabaseServer = dbPatcher.ProductAttributes.FirstOrDefault(p => p?.LookupAttribute?.Code == "DatabaseServer")?.AttributeValue,
                SQLUserName = dbPatcher.ProductAttributes.FirstOrDefault(p => p?.LookupAttribute?.Code == "SQLUserName")?.AttributeValue,
                SQLUserPassword = ExtractDBPatcherSQLUserPassword(dbPatcher)
            };
        }

        public async Task<ProductModel> GetProduct(string productId)
        {
            var url = "products/" + productId;
            var product = await _apiManager.Get<ProductModel>(url);
            return product.Status == 200 ? product.Value : null;
        }

        public async Task<ProductModel> NewProduct(ProductInsertModel product)
        {
            var json = JsonConvert.SerializeObject(product);
            var data = new StringContent(json, Encoding.UTF8, "application/json");
            var newProduct = await _apiManager.Post<ProductModel>("product", data);
            // Creation counts as successful only on 201; a 200 reply here returns null.
            return newProduct.Status == 201 ? newProduct.Value : null;
        }

        public async Task<ProductModel> EditProduct(ProductUpdateModel product)
        {
            var json = JsonConvert.SerializeObject(product);
            var data = new StringContent(json, Encoding.UTF8, "application/json");
            var editProduct = await _apiManager.Put<ProductModel>("product", data);
            return editProduct.Status == 200 ? editProduct.Value : null;
        }

        public async Task<ProductModel> EditProductRelease(ProductUpdateReleaseModel product)
        {
            var json = JsonConvert.SerializeObject(product);
            var data = new StringContent(json, Encoding.UTF8, "application/json");
            var editProduct = await _apiManager.Put<ProductModel>("productRelease", data);
            return editProduct.Status == 200 ? editProduct.Value : null;
        }

        /// <summary>
        /// The dictionary is serialized as a JSON object keyed by its strings, each key holding a
        /// list of updates. On 200 the reply's Values list is returned, and a single Value sent
        /// instead is wrapped in a one-item list. Any other status gives null.
        /// </summary>
        public async Task<List<ProductModel>> EditProducts(Dictionary<string, List<ProductUpdateModel>> products)
        {
            var json = JsonConvert.SerializeObject(products);
            var data = new StringContent(json, Encoding.UTF8, "application/json");
            var editProduct = await _apiManager.Put<ProductModel>("products", data);
            List<ProductModel> editFeedback = null;
            if (editProduct.Status == 200)
            {
                editFeedback = editProduct.Values;
                if (editFeedback == null)
                {
                    editFeedback = new List<ProductModel>();
                    editFeedback.Add(editProduct.Value);
                }
            }
            return editFeedback;
        }

        public async Task<ProductModel> DeleteProduct(string productId)
        {
            var url = "products/" + productId;
            var deleteProduct = await _apiManager.Delete<ProductModel>(url);
            return deleteProduct.Status == 200 ? deleteProduct.Value : null;
        }

        public async Task<ProductModel> EditProductAttributes(string productId, ProductUpsertAttributeModel productUpsertAttribute)
        {
            var url = "products/" + productId + "/productAttributes";
            var json = JsonConvert.SerializeObject(productUpsertAttribute);
            var data = new StringContent(json, Encoding.UTF8, "application/json");
            // Although sent as a POST, success here is 200, not the 201 that NewProduct expects.
            var editProduct = await _apiManager.Post<ProductModel>(url, data);
            return editProduct.Status == 200 ? editProduct.Value : null;
        }

        public ProductManager(APIManager apiManager)
        {
            _apiManager = apiManager;
        }
    }
}
