/*
 * Lists the store's fourteen products: eight EXP bundles rising from 1,000 to 1,000,000 EXP, then
 * three EXP generator items and three locked-content packs, which keep EXP at 0.
 * GetProductDefinition finds a product by key with a linear search over the list.
 */
using System.Collections.Generic;

namespace RRPluginTypes
{
	public class ProductDefinition
	{
		public IAPKeys.ProductKeys Key;
		/// <summary>The store's product id.</summary>
		public string ProductKey;
		/// <summary>The EXP a bundle gives; 0 for an item.</summary>
		public int EXP;
	}

	public class PluginDatabase
	{
		/// <summary>
		/// One shared instance, built when the type is first used.
		/// </summary>
		public static readonly PluginDatabase Instance = new PluginDatabase();

		public readonly List<ProductDefinition> Products = new List<ProductDefinition>
		{
			new ProductDefinition { Key = IAPKeys.ProductKeys.POSEUR_GAMER, ProductKey = "exp_bundle_01", EXP = 1000 },
			new ProductDefinition { Key = IAPKeys.ProductKeys.AMATEUR_RIDER, ProductKey = "exp_bundle_02", EXP = 2500 },
			new ProductDefinition { Key = IAPKeys.ProductKeys.NOVICE_WISE, ProductKey = "exp_bundle_03", EXP = 6000 },
			new ProductDefinition { Key = IAPKeys.ProductKeys.SEMI_PRO_GOOD, ProductKey = "exp_bundle_04", EXP = 15000 },
			new ProductDefinition { Key = IAPKeys.ProductKeys.PRO_MASTER, ProductKey = "exp_bundle_05", EXP = 40000 },
			new ProductDefinition { Key = IAPKeys.ProductKeys.MASTER_SURF, ProductKey = "exp_bundle_06", EXP = 100000 },
			new ProductDefinition { Key = IAPKeys.ProductKeys.LEGEND_RIDER, ProductKey = "exp_bundle_07", EXP = 300000 },
			new ProductDefinition { Key = IAPKeys.ProductKeys.HALL_OF_FAME_WISH, ProductKey = "exp_bundle_08", EXP = 1000000 },
			new ProductDefinition { Key = IAPKeys.ProductKeys.DOUBLE_EXP_GENERATOR_1, ProductKey = "item_exp_generator_1" },
			new ProductDefinition { Key = IAPKeys.ProductKeys.QUAD_EXP_GENERATOR_2, ProductKey = "item_exp_generator_2" },
			new ProductDefinition { Key = IAPKeys.ProductKeys.UNLIMITED_EXP_GENERATOR_3, ProductKey = "item_exp_generator_3" },
			new ProductDefinition { Key = IAPKeys.ProductKeys.PACK_LOCKED_LOCATION_4, ProductKey = "item_pack_4" },
			new ProductDefinition { Key = IAPKeys.ProductKeys.PACK_LOCKED_BOARDS_5, ProductKey = "item_pack_5" },
			new ProductDefinition { Key = IAPKeys.ProductKeys.PACK_LOCKED_CHARACTER_6, ProductKey = "item_pack_6" }
		};

		public ProductDefinition GetProductDefinition(IAPKeys.ProductKeys key)
		{
			// List.Find returns the first match, or null for a key with no product.
			return Products.Find(p => p.Key == key);
		}
	}
}
