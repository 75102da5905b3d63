// Stand-in for the native plugin bridge: store (billing), analytics, activity spinner, game network (sign-in, leaderboards), native alert.
using System;
using System.Collections.Generic;
using System.Linq;
using RRMediation;
using UnityEngine;

namespace RRPlugin
{
	public class RRPlugins
	{
		internal static RRPlugins instance;
		/// <summary>What the services showed or were told, for a test to read.</summary>
		public readonly List<string> Log = new List<string>();
		public readonly RRStore IAP;
		public readonly RRAnalytics Analytics;
		public readonly RRActivityView ActivityView;
		public readonly RRGameNetwork GameNetwork;
		public readonly RRAlert Alert;

		RRPlugins()
		{
			IAP = new RRStore(this);
			Analytics = new RRAnalytics(this);
			ActivityView = new RRActivityView(this);
			GameNetwork = new RRGameNetwork(this);
			Alert = new RRAlert(this);
		}

		public static RRPlugins GetInstance()
		{
			return instance ?? (instance = new RRPlugins());
		}

		public RRMediationController MediationController { get { return RRMediationController.INSTANCE; } }

		internal void Say(string line)
		{
			Log.Add(line);
			Console.WriteLine(line);
		}
	}

	public class RRService
	{
		protected readonly RRPlugins plugins;

		internal RRService(RRPlugins plugins)
		{
			this.plugins = plugins;
		}
	}

	/// <summary>The store answers unpaid; only a test's own call sets another answer.</summary>
	public class RRStore : RRService
	{
		public enum Answer { Unpaid, Paid, Canceled }

		public Answer NextAnswer = Answer.Unpaid;
		/// <summary>The formatted prices the store has given, by product id: none until a test gives one.</summary>
		public readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
		public event Action<string> purchaseSucceeded;
		public event Action<string> purchaseFailed;
		public event Action<string> purchaseCanceled;

		internal RRStore(RRPlugins plugins) : base(plugins)
		{
		}

		public string GetFormattedPrice(string productId)
		{
			return Prices.TryGetValue(productId, out string price) ? price : string.Empty;
		}

		public void PurchaseProduct(string productId, int quantity)
		{
			plugins.Say("[store] purchase " + productId + " x" + quantity + ": " + NextAnswer.ToString().ToLowerInvariant());
			if (NextAnswer == Answer.Paid)
			{
				purchaseSucceeded?.Invoke(productId);
			}
			else if (NextAnswer == Answer.Canceled)
			{
				purchaseCanceled?.Invoke(productId);
			}
			else
			{
				purchaseFailed?.Invoke(productId);
			}
		}
	}

	public class RRAnalytics : RRService
	{
		internal RRAnalytics(RRPlugins plugins) : base(plugins)
		{
		}

		public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
		{
			plugins.Say("[analytics] " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
		}
	}

	public class RRActivityView : RRService
	{
		public bool IsEnabled;

		internal RRActivityView(RRPlugins plugins) : base(plugins)
		{
		}

		public void SetActivityViewEnabled(bool enabled, float timeout)
		{
			if (enabled != IsEnabled)
			{
				IsEnabled = enabled;
				plugins.Say("[spinner] " + (enabled ? "on" : "off"));
			}
		}
	}

	public class RRGameNetwork : RRService
	{
		bool authenticated;
		/// <summary>Raised with the player's name when the player is signed in.</summary>
		public static event Action<string> playerAuthenticated;

		internal RRGameNetwork(RRPlugins plugins) : base(plugins)
		{
		}

		public bool IsAuthenticated()
		{
			return authenticated;
		}

		public void Login()
		{
			authenticated = true;
			plugins.Say("[game network] signed in as LocalPlayer");
			playerAuthenticated?.Invoke("LocalPlayer");
		}

		public void ShowLeaderboard(string leaderboardId)
		{
			plugins.Say("[game network] leaderboard " + leaderboardId);
		}

		public void ShowAchievements()
		{
			plugins.Say("[game network] achievements");
		}
	}

	public class RRAlert : RRService
	{
		internal RRAlert(RRPlugins plugins) : base(plugins)
		{
		}

		public void showAlertWithTitleMessageAndButton(string title, string message, string button)
		{
			plugins.Say("[alert] " + title + ": " + message + " [" + button + "]");
		}
	}
}
