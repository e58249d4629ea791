/*
 * Collects, depth first, the numeric ids of products and the tools that make them from XML product
 * nodes keyed by id string. Each public entry point builds a dictionary of starting recipes and
 * hands it to a recursive walk. For each product, the walk adds its id, then reads its "recipes"
 * child: the "item" id goes to the tool list, and each "prod" child is walked the same way.
 * Ingredients shared by several recipes are added once per use.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using itemsLib;
using utils;
using Zenject;

namespace kitchenLib
{
	public static class KitchenParsingHelper
	{
		public static void createProductsIdsForRecipe(
												String recipeId, 
												Dictionary<String, XmlNode> products,
		                                        List<int> outProdIds,
		                                        List<int> outTechIds)
		{
			var dict = new Dictionary<String, XmlNode>();
			// The dictionary indexer throws KeyNotFoundException when recipeId is not among the
			// products.
			dict[recipeId] = products[recipeId];

			createProductsIdsVector(dict, products, outProdIds, outTechIds);
		}

		public static void createProductsIdsForRecipes(
												List<XmlNode> recipes, 
												Dictionary<String, XmlNode> products,
		                                        List<int> outProdIds,
		                                        List<int> outTechIds)
		{
			var dict = new Dictionary<String, XmlNode>();
			for (int i = 0; i < recipes.Count; i++)
			{
				var destination = recipes[i];
				String prodId = XmlDataAdapter.attrAsString(destination, "id");
				XmlNode product = null;
				if (products.TryGetValue(prodId, out product))
				{
					// A repeated recipe id overwrites the same key, so each distinct recipe is
					// walked once at top level.
					dict[prodId] = product;
				}
				else
				{
					throw new KeyNotFoundException("Recipe id " + prodId + " not found in products!");
				}
			}

			createProductsIdsVector(dict, products, outProdIds, outTechIds);
		}

		private static void createProductsIdsVector(
												Dictionary<String, XmlNode> recipesIds, 
												Dictionary<String, XmlNode> products,
		                                        List<int> outProdIds,
		                                        List<int> outTechIds)
		{
			foreach (var item in recipesIds)
			{
				outProdIds.Add(XmlDataAdapter.attrAsInt(item.Value, "id"));
				// The node is looked up again in products by its id attribute. A product with no
				// "recipes" child adds only its own id.
				XmlElement recipesNode = products[XmlDataAdapter.attrAsString(item.Value, "id")]["recipes"];
				if (recipesNode != null)
				{
					outTechIds.Add(XmlDataAdapter.attrAsInt(recipesNode["item"], "id"));
					Dictionary<String, XmlNode> prodNodes = XmlDataAdapter.asDictionary(
																	XmlDataAdapter.getChildrenOfType( recipesNode, "prod" ), "id" );
					if (prodNodes.Count > 0)
					{
						createProductsIdsVector(
										prodNodes,
										products,
										outProdIds,
										outTechIds);
					}
				}
			}
		}
	}
}
