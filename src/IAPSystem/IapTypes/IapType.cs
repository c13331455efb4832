/*
 * Wraps a product name and derives the name forms used for store and type lookups.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace IAPSystem.IapTypes
{
	public struct IapType {
		private readonly string _iapName;
		public IapType(string iapName)
		{
			this = new IapType();
			_iapName = iapName;
		}
		public string IapName {
			get { return GetIapName(); }
		}

		private string GetIapName()
		{
			string iapName = _iapName;

			if (iapName == "Test")
			{
				return "android.test.purchased";
			} 
			
			if (iapName == "android.test.purchased")
			{
				return "android.test.purchased";
			}

			// Names with an underscore pass through unchanged; others are split into digits and
			// letters, so "Coins100" becomes "100_coins".
			if (iapName.Contains("_"))
			{
				return iapName;
			}

			var onlyNumbers = Regex.Replace(iapName, @"[^\d]", "");
			var onlyChars = Regex.Replace(iapName, @"[\d]", "");
			var lowerChars = onlyChars.ToLower();
			var fullName = onlyNumbers + "_" + lowerChars;
		    return fullName;
		}

		public string GetIapTypeName()
		{
			string iapName = _iapName;

			if (iapName.Contains("_"))
			{
				return iapName;
			}

			// Keeps only non-digits, so "Coins100" gives "Coins".
			var onlyChars = Regex.Replace(iapName, @"[\d]", "");
            return onlyChars;
        }

        public string GetIapTypeNameGooglePlayName()
		{
			string iapName = _iapName;
			// Removes lowercase ASCII letters and uppercases the first remaining character, so
			// "Coins100" gives "C100".
			var onlyChars = Regex.Replace(iapName, @"[a-z]", "");
			onlyChars = FirstCharToUpper(onlyChars);
            return onlyChars;
        }

		
		public static string FirstCharToUpper(string input)
		{
			// First throws InvalidOperationException on an empty string, such as a name made only
			// of lowercase letters.
			var firstChar = input.First();
			return firstChar.ToString().ToUpper() + input.Substring(1);
		}
    }
}
