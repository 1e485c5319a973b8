// Stand-in for the game's web API, Market/ scripts: the store's list (coin and gold packs, free offers, "our
// games" with their banner images) and the purchase check, which has no store key and so never confirms a sale.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed class Market
	{
		public const string ImagePath = "/Market/images/";

		// name, banner colour (RGB), store address, coins for trying it.
		static readonly (string name, string image, int colour, string url, int coins)[] OurGames =
		{
			("Driveline Rally", "rally", 0xC8641E, "market://details?id=com.example.driveline.rally", 1500),
			("Driveline Drift", "drift", 0x1E64C8, "market://details?id=com.example.driveline.drift", 1000)
		};

		/// <summary>
		/// Market/market_products.php: urunler (MarketUrun: id, title, price text, kind and what it gives),
		/// bedavalar (MarketBedava: a FreeOperation name and its coins) and oyunlarimiz (YeniOyun).
		/// </summary>
		public JObject Products(JObject request)
		{
			return new JObject
			{
				{ "urunler", new JArray(
					Pack("com.example.driveline.coins_small", "50,000 Coins", "$0.99", "Money", 0, 50000, 0),
					Pack("com.example.driveline.coins_large", "250,000 Coins", "$3.99", "Money", 20, 250000, 0),
					Pack("com.example.driveline.gold_small", "100 Gold", "$1.99", "Gold", 0, 0, 100),
					Pack("com.example.driveline.starter", "Starter Pack", "$4.99", "Bundle", 30, 100000, 200)) },
				{ "bedavalar", new JArray(
					new JObject { { "enumTip", "FBLike" }, { "oyunPara", 2000 } },
					new JObject { { "enumTip", "TwitterFollow" }, { "oyunPara", 1000 } },
					new JObject { { "enumTip", "InstagramFollow" }, { "oyunPara", 1000 } }) },
				{ "oyunlarimiz", new JArray(OurGames.Select(g => new JObject
					{
						{ "isim", g.name }, { "resimYolu", Uri.EscapeDataString("https://game-backend.example" + ImagePath + g.image + ".png") },
						{ "oyunUrl", Uri.EscapeDataString(g.url) }, { "oyunPara", g.coins }
					})) }
			};
		}

		/// <summary>
		/// Market/google_purchase_validation.php: the server holds no store key to check the receipt's signature
		/// with, so no sale is confirmed.
		/// </summary>
		public JObject ValidatePurchase(JObject request)
		{
			if (!(request["receipt"] is JObject))
				throw new ApiError("EKSIK_BILGI");
			throw new ApiError("SATIS_ONAYLANMADI");
		}

		/// <summary>
		/// The banner of one of "our games" as a PNG; null for an unknown one.
		/// </summary>
		public byte[] Image(string path)
		{
			string name = Path.GetFileNameWithoutExtension(path);
			foreach (var game in OurGames)
			{
				if (game.image == name && path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
					return Png(128, 64, game.colour);
			}
			return null;
		}

		static JObject Pack(string id, string title, string price, string kind, int discount, int money, int gold)
		{
			JArray gives = new JArray();
			if (money > 0)
				gives.Add(new JObject { { "tip", "Money" }, { "oyunPara", money } });
			if (gold > 0)
				gives.Add(new JObject { { "tip", "Gold" }, { "oyunPara", gold } });
			return new JObject
			{
				{ "urunId", id }, { "isim", title }, { "marketFiyat", price }, { "iskontoYuzdesi", discount }, { "tip", kind }, { "varliklar", gives }
			};
		}

		// A plain RGB image of one colour: signature, IHDR, one zlib IDAT of the filtered rows, IEND.
		static byte[] Png(int width, int height, int colour)
		{
			byte[] rows = new byte[(width * 3 + 1) * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int at = y * (width * 3 + 1) + 1 + x * 3;
					rows[at] = (byte)(colour >> 16);
					rows[at + 1] = (byte)(colour >> 8);
					rows[at + 2] = (byte)colour;
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
				zlib.Write(rows, 0, rows.Length);
			byte[] header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(MemoryStream png, string type, byte[] data)
		{
			byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			byte[] number = new byte[4];
			BigEndian(number, 0, data.Length);
			png.Write(number, 0, 4);
			png.Write(typed, 0, typed.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(number, 0, (int)~crc);
			png.Write(number, 0, 4);
		}

		static void BigEndian(byte[] bytes, int at, int value)
		{
			bytes[at] = (byte)(value >> 24);
			bytes[at + 1] = (byte)(value >> 16);
			bytes[at + 2] = (byte)(value >> 8);
			bytes[at + 3] = (byte)value;
		}
	}
}
