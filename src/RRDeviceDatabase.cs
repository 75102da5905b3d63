/*
 * Describes devices by model: which are Amazon or Google TVs, whose picture edges may be cropped,
 * and which are large. CurrentDefinition looks up SystemInfo.deviceModel on every read, matching
 * the whole string exactly. An unknown model gets a fresh definition with no TV and not large, so
 * HasOverscan is false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RR_GameplayFramework
{
	public class RRDeviceDefinition
	{
		public enum eTVKind { None, AmazonTV, GoogleTV }

		public string Model;
		public eTVKind TV;
		public bool LargeDevice;

		/// <summary>A TV may crop the picture's edges.</summary>
		public bool HasOverscan()
		{
			return TV != eTVKind.None;
		}
	}

	/// <summary>The known devices, by model; an unknown model is a plain phone.</summary>
	public class RRDeviceDatabase
	{
		public static readonly RRDeviceDatabase Instance = new RRDeviceDatabase();

		readonly List<RRDeviceDefinition> devices = new List<RRDeviceDefinition>
		{
			new RRDeviceDefinition { Model = "AFTB", TV = RRDeviceDefinition.eTVKind.AmazonTV },
			new RRDeviceDefinition { Model = "AFTM", TV = RRDeviceDefinition.eTVKind.AmazonTV },
			new RRDeviceDefinition { Model = "Nexus Player", TV = RRDeviceDefinition.eTVKind.GoogleTV },
			new RRDeviceDefinition { Model = "Nexus 10", LargeDevice = true }
		};

		public RRDeviceDefinition CurrentDefinition
		{
			// A new definition is built for each read of an unknown model, so changes made to it
			// are not kept.
			get { return devices.Find(d => d.Model == SystemInfo.deviceModel) ?? new RRDeviceDefinition { Model = SystemInfo.deviceModel }; }
		}
	}
}
