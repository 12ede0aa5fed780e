/*
 * Checks the program's embedded language tables: each listed culture's table must give a non-empty
 * string for every key of the English table, and two Arabic strings must hold exactly the number
 * of ':' separators that the right-to-left code relies on.
 */
using System.Collections;
using System.Globalization;
using System.Resources;
using SPdriver;
using Xunit;

namespace SPdriver.Tests
{
    public class LangStrTests
    {
        [Fact]
        public void EveryTableAdjustCultureNamesHoldsEveryEnglishKey()
        {
            string[] names = { "zh-CN", "zh-TW", "ja", "fr", "de", "es", "it", "ar", "ko", "pt", "ru", "th", "nl", "sv", "pl", "tr", "no", "da" };
            ResourceManager english = new ResourceManager("SPdriver.Res.LangStr.en", (typeof(SP3)).Assembly);
            // With the invariant culture and tryParents false, this reads only the English base
            // table itself, so its entries are the full key list.
            ResourceSet keys = english.GetResourceSet(CultureInfo.InvariantCulture, true, false);
            foreach (string name in names)
            {
                // A missing key is a blank menu item or, read with .ToString(), the English fallback.
                ResourceManager resourceManager = new ResourceManager("SPdriver.Res.LangStr." + name, (typeof(SP3)).Assembly);
                foreach (DictionaryEntry key in keys)
                {
                    // The message names both culture and key, so a failure points at the one gap.
                    Assert.False(string.IsNullOrEmpty(resourceManager.GetString((string)key.Key)), name + ": " + key.Key);
                }
            }
            // With Arabic, RTLactive splits these at ':' and indexes the pieces.
            ResourceManager arabic = new ResourceManager("SPdriver.Res.LangStr.ar", (typeof(SP3)).Assembly);
            // Two pieces means exactly one colon, and four below means exactly three.
            Assert.Equal(2, arabic.GetString("Menu_AutoCalibrationInfo").Split(':').Length);
            Assert.Equal(4, arabic.GetString("Msg_New_Replug").Split(':').Length);
        }
    }
}
