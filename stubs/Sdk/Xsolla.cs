// Stand-in for Belbevio's Xsolla payment connector: the catalogue of real-money packages
// (SKU -> price in CNY) that the shop slots show. It is read from XsollaPackages.csv
// (stubs/Sdk, copied to the build output as Sdk/XsollaPackages.csv), which lists the shop's SKUs
// (src/GMShopItemSlot.cs GetSku, src/GMLegendItemSlot.cs). The prices there are placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Belbevio
{
	public class XsollaPackage
	{
		public float price_;
	}

	public class XsollaConnector
	{
		static XsollaConnector instance;
		public static XsollaConnector Instance { get { return instance ?? (instance = new XsollaConnector()); } }

		public Dictionary<string, XsollaPackage> vc_packages_ = new Dictionary<string, XsollaPackage>();

		XsollaConnector()
		{
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Sdk", "XsollaPackages.csv"));
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split(',');
				if (cells.Length == 2)
					vc_packages_[cells[0].Trim()] = new XsollaPackage { price_ = float.Parse(cells[1], CultureInfo.InvariantCulture) };
			}
		}
	}
}
