/*
 * Turns store results into profile changes and static events. OnEnable subscribes to the plugin
 * store's three purchase events, and OnDisable removes them. A success is matched to a
 * ProductDefinition by its store key, then its Key decides the change to the main player's saved
 * profile.
 */
using System;
using RR_GameplayFramework;
using RRPlugin;
using RRPluginTypes;
using UnityEngine;

namespace RR_SnowboardGame
{
	/// <summary>Listens to the store: a paid product is applied to the main profile before the screens are told.</summary>
	public class SnowboardPluginHandler : MonoBehaviour
	{
		static SnowboardPluginHandler instance;
		/// <summary>
		/// The events are static, so screens can listen without holding the handler instance.
		/// </summary>
		public static event Action<string, int> productPurchasedDone;
		public static event Action productPurchasedFailed;
		public static event Action productPurchaseCanceled;
		public bool IAPPopupEnabled;

		public static SnowboardPluginHandler GetInstance { get { return Utils.Singleton(ref instance, true); } }

		void OnEnable()
		{
			RRPlugins.GetInstance().IAP.purchaseSucceeded += OnPurchaseSucceeded;
			RRPlugins.GetInstance().IAP.purchaseFailed += OnPurchaseFailed;
			RRPlugins.GetInstance().IAP.purchaseCanceled += OnPurchaseCanceled;
		}

		void OnDisable()
		{
			RRPlugins.GetInstance().IAP.purchaseSucceeded -= OnPurchaseSucceeded;
			RRPlugins.GetInstance().IAP.purchaseFailed -= OnPurchaseFailed;
			RRPlugins.GetInstance().IAP.purchaseCanceled -= OnPurchaseCanceled;
		}

		void OnPurchaseSucceeded(string productId)
		{
			ProductDefinition product = PluginDatabase.Instance.Products.Find(p => p.ProductKey == productId);
			SnowboardPlayerProfile profile = RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
			// Six product keys each set one profile flag; every other product adds its EXP to the
			// profile.
			switch (product.Key)
			{
				case IAPKeys.ProductKeys.DOUBLE_EXP_GENERATOR_1:
					profile._bool_prof_p1 = true;
					break;
				case IAPKeys.ProductKeys.QUAD_EXP_GENERATOR_2:
					profile._bool_prof_p2 = true;
					break;
				case IAPKeys.ProductKeys.UNLIMITED_EXP_GENERATOR_3:
					profile._bool_prof_p3 = true;
					break;
				case IAPKeys.ProductKeys.PACK_LOCKED_LOCATION_4:
					profile._bool_prof_q1 = true;
					break;
				case IAPKeys.ProductKeys.PACK_LOCKED_BOARDS_5:
					profile._bool_prof_q2 = true;
					break;
				case IAPKeys.ProductKeys.PACK_LOCKED_CHARACTER_6:
					profile._bool_prof_q3 = true;
					break;
				default:
					profile.AddEXP(product.EXP);
					break;
			}
			// The product's EXP is sent with every success, including the flag products that added
			// none.
			productPurchasedDone?.Invoke(productId, product.EXP);
		}

		void OnPurchaseFailed(string productId)
		{
			productPurchasedFailed?.Invoke();
		}

		void OnPurchaseCanceled(string productId)
		{
			productPurchaseCanceled?.Invoke();
		}
	}
}
