/*
 * Collects small framework types: nation-code lookups, list and array search helpers, abstract UI
 * frame and control bases, media frame readers and a binary preset reader. CBNation turns a
 * CBNCode into a display name through CountryStr, into a PNG file name through the two GetImage
 * overloads, and into a language index by searching convTab. MediaFrame and VideoFrame read their
 * fields from a DataBuffer in a fixed order, with the derived class reading after the base.
 * PresetBuilder expects Read once per record in stream order, because each call closes the
 * previous preset's zone range, and LoadZones only after the last record is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.IO;

namespace FrameWork {
 public class Table {

 public Table() {
 }
 }


 /// <summary>
 /// Plain integer coordinate pair. The fields are private and have no setters, so a point's values
 /// are fixed once it is constructed; the parameterless constructor leaves both at the int default
 /// of 0.
 /// </summary>
 public class Point {       private int x;
        private int y;
        public Point()
        {
        }
        public Point(Point rPoint)
        {
        }
        /// <summary>
        /// Stores the coordinates as given, with no range checks; negative values are accepted.
        /// </summary>
        public Point(int x,int y)
        {            this.x=x;
            this.y=y;
        }

        public int X()
        {
            return x;
        }
        public int Y()
        {
            return y;
        }
    }

 /// <summary>
 /// Search and removal helpers for List&lt;T&gt; and arrays that take a Predicate&lt;T&gt; rather
 /// than LINQ queries.
 /// </summary>
 public static class LinqUtil
    {
        /// <summary>
        /// Linear scan that returns the index of the first item matching the predicate, or -1 when
        /// nothing matches or the list is empty. A null list throws on the Count access. Example:
        /// for [5, 8, 9] and a predicate testing for even numbers, it returns 1.
        /// </summary>
        public static int FindIndex<T>(List<T> _lst, Predicate<T> _pred)
        {
            for(int i=0;i<_lst.Count;i++)
            {
                T item=_lst[i];
                if(_pred(item))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Array counterpart of the list overload, with the same rules: it returns the first
        /// matching index, or -1 for no match or an empty array.
        /// </summary>
        public static int FindIndex<T>(T[] _arr, Predicate<T> _pred)
        {
            for (int i = 0; i < _arr.Length; i++)
            {
                T item = _arr[i];
                if (_pred(item))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// In-place removal of every item that matches the predicate, returning how many were
        /// removed. The predicate runs once per item, in order, and kept items keep their relative
        /// order. Because List&lt;T&gt; has its own instance RemoveAll with the same signature, a
        /// call written as list.RemoveAll(pred) binds to the List method, and this one runs only
        /// when called as LinqUtil.RemoveAll(list, pred).
        /// </summary>
        public static int RemoveAll<T>(this List<T> _lst, Predicate<T> _pred)
        {
            // i is the write position for the next kept item, and j is the read position that
            // scans every item.
            int i = 0, j;
            for (j = 0; j < _lst.Count; j++)
            {
                T item = _lst[j];
                // Items that fail the predicate are kept and shifted down to position i. Items
                // that match are skipped, and their slots are overwritten later or cut off by
                // RemoveRange.
                if (!_pred(item))
                {
                    _lst[i++] = item;
                }
            }
            // After the loop, the first i slots hold the kept items and the rest are stale.
            // Example: for [1, 2, 3, 4] with an even-number predicate, the list becomes [1, 3, 3,
            // 4] with i = 2, so count = 2.
            int numAffected = i;
            int count = _lst.Count - numAffected;
            // Cuts the stale tail in one call. Continuing the example, RemoveRange(2, 2) leaves
            // [1, 3] and the method returns 2. With no matches, count is 0 and nothing is removed.
            _lst.RemoveRange(numAffected, count);
            return count;
        }

    }

 public class DirEntry {

 public DirEntry() {
 }

 public DirEntry(DirEntry de) {
 }
 }

 /// <summary>
 /// Wraps one CBNCode and provides static lookups from nation codes to names and image file names.
 /// The lookups rely on CountryStr and the GetImage switch matching the numeric values of CBNCode.
 /// </summary>
 public class CBNation
    {

        /// <summary>
        /// Searched by GetLanguageIDCode. A nation whose integer code equals the entry at position
        /// i maps to language index i, so the position of each byte carries meaning, and entries
        /// must not be reordered without updating the language indices.
        /// </summary>
        public byte[] convTab = new byte[] { 42, 53, 49, 43, 70, 103, 117, 0, 129, 134 };

        /// <summary>
        /// The nation this instance represents. It is public and settable, so it can change after
        /// construction.
        /// </summary>
        public CBNCode nNation { get; set; }

        /// <summary>
        /// A default instance represents CBN_NONE.
        /// </summary>
        public CBNation()
        {
            nNation = CBNCode.CBN_NONE;
        }
        /// <summary>
        /// Returns the fixed value 254. It is not computed from CountryStr or from CBNCode.
        /// </summary>
        public static int GetNCountries()
        {
            return 254;
        }

        /// <summary>
        /// Casts the integer straight to CBNCode. C# enums do not validate casts, so any int is
        /// accepted, including values with no named member, and such a value can later make
        /// GetNationStr index outside CountryStr.
        /// </summary>
        public CBNation(int n)
        {
            nNation = (CBNCode)n;
        }

        /// <summary>
        /// Uses the enum's numeric value as an index into CountryStr. A value outside the array
        /// bounds throws IndexOutOfRangeException rather than returning a default name.
        /// </summary>
        public static string GetNationStr(CBNCode aCode)
        {
            return CountryStr[(int)aCode];
        }

        /// <summary>
        /// Finds the position in convTab whose byte equals this nation's numeric code and returns
        /// that position as the language index. The first match wins. When no entry matches, the
        /// result is the CBL_GBR language index.
        /// </summary>
        public UInt16 GetLanguageIDCode()
        {
            // Checks both bounds so the loop can stop at neither the end of convTab nor the
            // language count. Whichever limit is smaller ends the search, so entries past
            // CBL_NLANGUAGE are never consulted.
            for (short i = 0; i < (short)CBLang.CBL_NLANGUAGE && i < convTab.Length; i++)
            {
                // Compares the enum's int value with the byte, which is widened to int. Example:
                // if nNation's value equals convTab[2], the method returns 2.
                if ((int)this.nNation == convTab[i])
                {
                    return (UInt16)i;
                }
            }
            // Fallback when no convTab entry matches, including every nation that has no byte in
            // the table.
            return (UInt16)CBLang.CBL_GBR;
        }
        /// <summary>
        /// Display names indexed by the numeric value of CBNCode, starting with "None" at index 0.
        /// Inserting or removing an entry shifts every later name against its code. The array is
        /// public and writable, so other code can replace entries at run time.
        /// </summary>
        public static string[] CountryStr = new string[]
        {
            "None",
            "Afghanistan",
            "Albania",
            "Algeria",
            "Andorra",
            "Angola",
            "Antigua & Barbuda",
            "Argentina",
            "Armenia",
            "Australia",
            "Austria",
            "Azerbaijan",
            "Bahamas",
            "Bahrain",
            "Bangladesh",
            "Barbados",
            "Belarus",
            "Belgium",
            "Belize",
            "Bermuda",
            "Bolivia",
            "Bosnia & Herzegovina",
            "Botswana",
            "Brazil",
            "British Virgin Islands",
            "Brunei",
            "Bulgaria",
            "Burkina Faso",
            "Canada",
            "Chile",
            "China",
            "Colombia",
            "Costa Rica",
            "Croatia",
            "Cuba",
            "Cyprus",
            "Czech Republic",
            "Denmark",
            "Djibouti",
            "Dominican Republic",
            "Ecuador",
            "Egypt",
            "England",
            "Espana",
            "Estonia",
            "Ethiopia",
            "Faroe Islands",
            "Fiji",
            "Finland",
            "France",
            "Former Yugoslav Republic of Macedonia",
            "Gambia",
            "Georgia",
            "Germany",
            "Ghana",
            "Greece",
            "Guatemala",
            "Guernsey-Jersey",
            "Guyana",
            "Haiti",
            "Honduras",
            "Hong Kong",
            "Hungary",
            "Iceland",
            "India",
            "Indonesia",
            "Iran",
            "Iraq",
            "Israel",
            "Ireland",
            "Italy",
            "Ivory Coast",
            "Jamaica",
            "Japan",
            "Jersey",
            "Jordan",
            "Kazakhstan",
            "Kenya",
            "Korea",
            "Kyrgyzstan",
            "Kuwait",
            "Latvia",
            "Lebanon",
            "Libya",
            "Liechtenstein",
            "Lithuania",
            "Luxembourg",
            "Macau",
            "Madagascar",
            "Malaysia",
            "Mali",
            "Malta",
            "Mauritania",
            "Mauritius",
            "Mexico",
            "Moldova",
            "Monaco",
            "Mongolia",
            "Morocco",
            "Mozambique",
            "Myanmar",
            "Namibia",
            "Nepal",
            "Netherlands",
            "Netherlands Antilles",
            "New Zealand",
            "Nicaragua",
            "Nigeria",
            "Norway",
            "Pakistan",
            "Palestine",
            "Panama",
            "Papua New Guinea",
            "Paraguay",
            "Peru",
            "Philippines",
            "Poland",
            "Portugal",
            "Puerto Rico",
            "Qatar",
            "Romania",
            "Russia",
            "El Salvador",
            "San Marino",
            "Scotland",
            "Senegal",
            "Seychelles",
            "Singapore",
            "Slovakia",
            "Slovenia",
            "South Africa",
            "Sri Lanka",
            "Sudan",
            "Surinam",
            "Sweden",
            "Switzerland",
            "Syria",
            "Tajikistan",
            "Tanzania",
            "Thailand",
            "Trinidad and Tobago",
            "Tunisia",
            "Turkey",
            "Turkmenistan",
            "Uganda",
            "Ukraine",
            "United Arab Emirates",
            "United States of America",
            "Uruguay",
            "Soviet Union",
            "Uzbekistan",
            "Venezuela",
            "Vietnam",
            "U.S. Virgin Islands",
            "Wales",
            "Yemen",
            "Yugoslavia",
            "Zambia",
            "Zimbabwe",
            "Zaire",
            "German Democratic Republic",
            "Czekhoslovakia",
			"Cameroon",
			"Chad",
			"Kapverden",
			"Kiribati",
			"Comoros",
			"Congo",
			"North Korea",
			"Laos",
			"Lesotho",
			"Malawi",
			"Maldives",
			"Marshall Islands",
			"Oman",
			"Nauru",
			"Micronesia",
			"Niger",
			"Saudi Arabia",
			"Togo",
			"Tonga",
			"Vanuatu",
			"Vatican",
			"Tuvalu",
			"Swaziland",
			"Sierra Leone",
			"Santa Lucia",
			"Papua",
			"San Vincent",
			"Samoa",
			"Skitts",
			"Salomon Islands",
			"German Empire",
			"Russian Empire",
			"Rwanda",
			"Liberia",
			"Internet",
			"Taiwan",
			"American Samao",
			"Anguilla",
			"Aruba",
			"Benin",
			"Bhutan",
			"Burundi",
			"Cambodia",
			"Cayman islands", 
			"Central African Republic",
			"Channel Islands",
			"Christmass Islands",
			"Cocos Islands",
			"Cook Islands",
			"Equatorial Guinea",
			"Eritrea",
			"Falkland Islands",
			"French Guana",
			"French Polynesie",
			"Gabun",
			"Gibraltar",
			"Grenada",
			"Greenland",
			"Gadeloupe",
			"Guam",
			"Guinea",
			"Guinnea Bissau",
			"Isle Of Man",
			"Jan Mayen",
			"Martinique",
			"Mayotte",
			"Montseraat",
			"New Caledonia",
			"Nieu",
			"Norfolk Islands",
			"North Mariana Islands",
			"East Timor",
			"Palau",
			"Pitcairn Islands",
			"Reuninion",
			"Soa tome and principe",
			"Somalia",
			"Svalbard",
			"St Helena",
			"St Pierre and Miquelon",
			"Tokelau Islands",
			"Turks and Caicos Islands",
			"Wallis and Futuna",
			"Northern Ireland",
			"Space Station",
			"Great Britain",
			"Saarland",
			"Montenegro",
			"Serbia",
			"Catalonia",
			"Basque",
			"Kosovo"
		};

        /// <summary>
        /// Chooses an image base name for each nation code and passes it to the string overload,
        /// which title-cases it and appends ".png". The base names are spelled independently of
        /// CountryStr, so the image name can differ from the display name for the same code.
        /// </summary>
        public static string GetImage(CBNCode aCBN)
        {
            // Several codes share one image file. CBN_CIB and CBN_JCI both use
            // "CHANNEL_ISLANDS_GB". CBN_FRG and CBN_GUY both use "GUYANA". CBN_ENG ("ENGLAND") and
            // CBN_FGB ("England") both normalize to "England.png". CBN_YUG falls through to the
            // CBN_SER case.
            switch (aCBN)
            {
                // CBN_NONE and CBN_NET use images that are not named after a country.
                case    CBNCode.CBN_NONE:    return GetImage("United Nations");
                case    CBNCode.CBN_NET:    return GetImage("Olympic Movement");
                case    CBNCode.CBN_AFG:    return GetImage("AFGHANISTAN");
                case    CBNCode.CBN_ALB:    return GetImage("ALBANIA");
                case    CBNCode.CBN_ALG:    return GetImage("ALGERIA");
                case    CBNCode.CBN_ASU:    return GetImage("AMERICAN SAMOA");
                case    CBNCode.CBN_AND:    return GetImage("ANDORRA");
                case    CBNCode.CBN_ANG:    return GetImage("ANGOLA");
                case    CBNCode.CBN_AGG:    return GetImage("ANGUILLA");
                // Mixed-case inputs are fine here because the string overload rewrites the casing.
                // For example, "ANTIGUA & Barbuda" becomes "Antigua & Barbuda.png".
                case    CBNCode.CBN_ANT:    return GetImage("ANTIGUA & Barbuda");
                case    CBNCode.CBN_ARG:    return GetImage("ARGENTINA");
                case    CBNCode.CBN_ARM:    return GetImage("ARMENIA");
                case    CBNCode.CBN_ARN:    return GetImage("ARUBA");
                case    CBNCode.CBN_AUS:    return GetImage("AUSTRALIA");
                case    CBNCode.CBN_AUT:    return GetImage("AUSTRIA");
                case    CBNCode.CBN_AZE:    return GetImage("AZERBAIJAN");
                case    CBNCode.CBN_BAH:    return GetImage("BAHAMAS");
                case    CBNCode.CBN_BHN:    return GetImage("BAHRAIN");
                case    CBNCode.CBN_BAN:    return GetImage("BANGLADESH");
                case    CBNCode.CBN_BAR:    return GetImage("BARBADOS");
                case    CBNCode.CBN_BLR:    return GetImage("BELARUS");
                case    CBNCode.CBN_BEL:    return GetImage("BELGIUM");
                case    CBNCode.CBN_BLZ:    return GetImage("BELIZE");
                case    CBNCode.CBN_BNN:    return GetImage("BENIN");
                case    CBNCode.CBN_BER:    return GetImage("BERMUDA");
                case    CBNCode.CBN_BTN:    return GetImage("BHUTAN");
                case    CBNCode.CBN_BOL:    return GetImage("BOLIVIA");
                case    CBNCode.CBN_BIH:    return GetImage("BOSNIA & Herzegovina");
                case    CBNCode.CBN_BOT:    return GetImage("BOTSWANA");
                case    CBNCode.CBN_BRA:    return GetImage("BRAZIL");
                case    CBNCode.CBN_IVB:    return GetImage("BRITISH VIRGIN");
                case    CBNCode.CBN_BRU:    return GetImage("BRUNEI");
                case    CBNCode.CBN_BUL:    return GetImage("BULGARIA");
                case    CBNCode.CBN_BUR:    return GetImage("BURKINA FASO");
                case    CBNCode.CBN_BRI:    return GetImage("BURUNDI");
                case    CBNCode.CBN_CMB:    return GetImage("CAMBODJA");
                case    CBNCode.CBN_CAM:    return GetImage("CAMEROON");
                case    CBNCode.CBN_CAN:    return GetImage("CANADA");
                case    CBNCode.CBN_KAP:    return GetImage("CAPE VERDE");
                case    CBNCode.CBN_CAY:    return GetImage("CAYMAN ISLANDS");
                case    CBNCode.CBN_CAR:    return GetImage("CENTRAL AFRICAN REPUBLIC");
                case    CBNCode.CBN_CHD:    return GetImage("CHAD");
                // Underscores do not count as word breaks either, so this produces
                // "Channel_islands_gb.png".
                case    CBNCode.CBN_CIB:    return GetImage("CHANNEL_ISLANDS_GB");
                case    CBNCode.CBN_CHI:    return GetImage("CHILE");
                case    CBNCode.CBN_CHN:    return GetImage("CHINA");
                case    CBNCode.CBN_CIA:    return GetImage("CHRISTMAS_ISLAND_AUS");
                case    CBNCode.CBN_COA:    return GetImage("COCOS_ISLANDS_AUS");
                case    CBNCode.CBN_COL:    return GetImage("COLOMBIA");
                case    CBNCode.CBN_COM:    return GetImage("COMOROS");
                // Only a space starts a new capitalized word, so hyphenated parts stay lower case:
                // "CONGO-Brazzaville" becomes "Congo-brazzaville.png".
                case    CBNCode.CBN_CON:    return GetImage("CONGO-Brazzaville");
                case    CBNCode.CBN_CIN:    return GetImage("COOK ISLANDS");
                case    CBNCode.CBN_CRI:    return GetImage("COSTA RICA");
                case    CBNCode.CBN_CRO:    return GetImage("CROATIA");
                case    CBNCode.CBN_CUB:    return GetImage("CUBA");
                case    CBNCode.CBN_CYP:    return GetImage("CYPRUS");
                case    CBNCode.CBN_CZE:    return GetImage("CZECH REPUBLIC");
                case    CBNCode.CBN_DEN:    return GetImage("DENMARK");
                case    CBNCode.CBN_DJI:    return GetImage("DJIBOUTI");
                case    CBNCode.CBN_DOM:    return GetImage("DOMINICAN REPUBLIC");
                case    CBNCode.CBN_ECU:    return GetImage("ECUADOR");
                case    CBNCode.CBN_ELG:    return GetImage("EQUATORIAL GUINEA");
                case    CBNCode.CBN_EGY:    return GetImage("EGYPT");
                case    CBNCode.CBN_ENG:    return GetImage("ENGLAND");
                case    CBNCode.CBN_ERI:    return GetImage("ERITREA");
                case    CBNCode.CBN_ESP:    return GetImage("Spain");
                case    CBNCode.CBN_EST:    return GetImage("ESTONIA");
                case    CBNCode.CBN_ETH:    return GetImage("ETHIOPIA");
                case    CBNCode.CBN_FGB:    return GetImage("England");
                case    CBNCode.CBN_FAI:    return GetImage("FAROES");
                case    CBNCode.CBN_FIJ:    return GetImage("FIJI");
                case    CBNCode.CBN_FIN:    return GetImage("FINLAND");
                case    CBNCode.CBN_FRA:    return GetImage("FRANCE");
                case    CBNCode.CBN_FRG:    return GetImage("GUYANA");
                case    CBNCode.CBN_FRP:    return GetImage("FRENCH_POLYNESIE");
                case    CBNCode.CBN_FRM:    return GetImage("Macedonia");
                case    CBNCode.CBN_GAB:    return GetImage("GABoN");
                case    CBNCode.CBN_GAM:    return GetImage("GAMBIA");
                case    CBNCode.CBN_GEO:    return GetImage("GEORGIA");
                case    CBNCode.CBN_GER:    return GetImage("GERMANY");
                case    CBNCode.CBN_GHA:    return GetImage("GHANA");
                case    CBNCode.CBN_GGB:    return GetImage("GIBRALTAR");
                case    CBNCode.CBN_GRE:    return GetImage("GREECE");
                case    CBNCode.CBN_GRA:    return GetImage("GRENADA");
                case    CBNCode.CBN_GRL:    return GetImage("GREENLAND");
                case    CBNCode.CBN_FGA:    return GetImage("GUADELOUPE");
                case    CBNCode.CBN_GMA:    return GetImage("GUAM");
                case    CBNCode.CBN_GUA:    return GetImage("GUATEMALA");
                case    CBNCode.CBN_GUI:    return GetImage("GUINEA");
                case    CBNCode.CBN_GUB:    return GetImage("GUINEA-BISSAU");
                case    CBNCode.CBN_GCI:    return GetImage("Guernsey");
                case    CBNCode.CBN_GUY:    return GetImage("GUYANA");
                case    CBNCode.CBN_HAI:    return GetImage("HAITI");
                case    CBNCode.CBN_HON:    return GetImage("HONDURAS");
                case    CBNCode.CBN_HKG:    return GetImage("HONG KONG");
                case    CBNCode.CBN_HUN:    return GetImage("HUNGARY");
                case    CBNCode.CBN_ISL:    return GetImage("ICELAND");
                case    CBNCode.CBN_IND:    return GetImage("INDIA");
                case    CBNCode.CBN_INA:    return GetImage("INDONESIA");
                case    CBNCode.CBN_IRI:    return GetImage("IRAN");
                case    CBNCode.CBN_IRQ:    return GetImage("IRAQ");
                case    CBNCode.CBN_IOM:    return GetImage("ISLE OF MAN");
                case    CBNCode.CBN_ISR:    return GetImage("ISRAEL");
                case    CBNCode.CBN_IRL:    return GetImage("IRELAND");
                case    CBNCode.CBN_ITA:    return GetImage("ITALY");
                case    CBNCode.CBN_IVO:    return GetImage("Cote d'ivoire");
                case    CBNCode.CBN_JAM:    return GetImage("JAMAICA");
                case    CBNCode.CBN_JMY:    return GetImage("JAN_MAYEN_NOR");
                case    CBNCode.CBN_JPN:    return GetImage("JAPAN");
                case    CBNCode.CBN_JCI:    return GetImage("CHANNEL_ISLANDS_GB");
                case    CBNCode.CBN_JOR:    return GetImage("JORDAN");
                case    CBNCode.CBN_KAZ:    return GetImage("KAZAKHSTAN");
                case    CBNCode.CBN_KEN:    return GetImage("KENYA");
                case    CBNCode.CBN_KBA:    return GetImage("KIRIBATI");
                case    CBNCode.CBN_KOR:    return GetImage("SOUTH KOREA");
                case    CBNCode.CBN_KYR:    return GetImage("KYRGYZSTAN");
                case    CBNCode.CBN_KUW:    return GetImage("KUWAIT");
                case    CBNCode.CBN_LAO:    return GetImage("LAOS");
                case    CBNCode.CBN_LAT:    return GetImage("LATVIA");
                case    CBNCode.CBN_LBN:    return GetImage("LEBANON");
                case    CBNCode.CBN_LES:    return GetImage("LESOTHO");
                case    CBNCode.CBN_LBR:    return GetImage("LIBERIA");
                case    CBNCode.CBN_LBY:    return GetImage("LIBYA");
                case    CBNCode.CBN_LIE:    return GetImage("LIECHTENSTEIN");
                case    CBNCode.CBN_LTU:    return GetImage("LITHUANIA");
                case    CBNCode.CBN_LUX:    return GetImage("LUXEMBOURG");
                case    CBNCode.CBN_MAC:    return GetImage("MACAO");
                case    CBNCode.CBN_MAD:    return GetImage("MADAGASCAR");
                case    CBNCode.CBN_MAS:    return GetImage("MALAYSIA");
                case    CBNCode.CBN_MLI:    return GetImage("MALI");
                case    CBNCode.CBN_MLT:    return GetImage("MALTA");
                case    CBNCode.CBN_MWI:    return GetImage("MALAWI");
                case    CBNCode.CBN_MFR:    return GetImage("MARTINIQUE");
                case    CBNCode.CBN_MAU:    return GetImage("MAURITANIA");
                case    CBNCode.CBN_MRI:    return GetImage("MAURITIUS");
                case    CBNCode.CBN_MYF:    return GetImage("MAYOTTE_FRA");
                case    CBNCode.CBN_MEX:    return GetImage("MEXICO");
                case    CBNCode.CBN_MIC:    return GetImage("MICRONESIA");
                case    CBNCode.CBN_MDA:    return GetImage("MOLDOVA");
                case    CBNCode.CBN_MNC:    return GetImage("MONACO");
                case    CBNCode.CBN_MON:    return GetImage("MONGOLIA");
                case    CBNCode.CBN_MSG:    return GetImage("MONTSERRAT");
                case    CBNCode.CBN_MAR:    return GetImage("MOROCCO");
                case    CBNCode.CBN_MOZ:    return GetImage("MOZAMBIQUE");
                case    CBNCode.CBN_MYA:    return GetImage("MYANMAR(Burma)");
                case    CBNCode.CBN_NAM:    return GetImage("NAMIBIA");
                case    CBNCode.CBN_NEP:    return GetImage("NEPAL");
                case    CBNCode.CBN_NED:    return GetImage("NETHERLANDS");
                case    CBNCode.CBN_AHO:    return GetImage("NETHERLANDS ANTILLES");
                case    CBNCode.CBN_NCF:    return GetImage("NEW CALEDONIA");
                case    CBNCode.CBN_NZL:    return GetImage("NEW ZEALAND");
                case    CBNCode.CBN_NCA:    return GetImage("NICARAGUA");
                case    CBNCode.CBN_NGR:    return GetImage("NIGERIA");
                case    CBNCode.CBN_NNN:    return GetImage("NIUE_NEW");
                case    CBNCode.CBN_NNA:    return GetImage("NORFOLK_ISLAND_AUS");
                case    CBNCode.CBN_NMI:    return GetImage("NORTHERN_MARIANA_ISLANDS_USA");
                case    CBNCode.CBN_NOR:    return GetImage("NORWAY");
                case    CBNCode.CBN_OTM:    return GetImage("OST_TIMOR");
                case    CBNCode.CBN_PAK:    return GetImage("PAKISTAN");
                case    CBNCode.CBN_PAL:    return GetImage("PALAU");
                case    CBNCode.CBN_PLE:    return GetImage("PALESTINE");
                case    CBNCode.CBN_PAN:    return GetImage("PANAMA");
                case    CBNCode.CBN_PNG:    return GetImage("PAPUA_NEW_GUINEA");
                case    CBNCode.CBN_PAR:    return GetImage("PARAGUAY");
                case    CBNCode.CBN_PER:    return GetImage("PERU");
                case    CBNCode.CBN_PHI:    return GetImage("PHILIPPINES");
                case    CBNCode.CBN_PIG:    return GetImage("PITCAIRN_ISLAND_GB");
                case    CBNCode.CBN_POL:    return GetImage("POLAND");
                case    CBNCode.CBN_POR:    return GetImage("PORTUGAL");
                case    CBNCode.CBN_PUR:    return GetImage("PUERTO RICO");
                case    CBNCode.CBN_QAT:    return GetImage("QATAR");
                case    CBNCode.CBN_RUF:    return GetImage("REUNION");
                case    CBNCode.CBN_ROM:    return GetImage("ROMANIA");
                case    CBNCode.CBN_RUS:    return GetImage("RUSSIAN FEDERATION");
                case    CBNCode.CBN_ESA:    return GetImage("ELSALVADOR");
                case    CBNCode.CBN_SMR:    return GetImage("SANMARINO");
                case    CBNCode.CBN_SAO:    return GetImage("SAO TOME & PRINCIPE");
                case    CBNCode.CBN_SCO:    return GetImage("SCOTLAND");
                case    CBNCode.CBN_SEN:    return GetImage("SENEGAL");
                case    CBNCode.CBN_SEY:    return GetImage("SEYCHELLES");
                case    CBNCode.CBN_SIN:    return GetImage("SINGAPORE");
                case    CBNCode.CBN_SVK:    return GetImage("SLOVAKIA");
                case    CBNCode.CBN_SLO:    return GetImage("SLOVENIA");
                case    CBNCode.CBN_SOM:    return GetImage("SOMALIA");
                case    CBNCode.CBN_RSA:    return GetImage("SOUTH AFRICA");
                case    CBNCode.CBN_SRI:    return GetImage("SRI LANKA");
                case    CBNCode.CBN_SUD:    return GetImage("SUDAN");
                case    CBNCode.CBN_SUR:    return GetImage("SURINAME");
                case    CBNCode.CBN_SVN:    return GetImage("SVALBARD_NOR");
                case    CBNCode.CBN_SWE:    return GetImage("SWEDEN");
                case    CBNCode.CBN_SUI:    return GetImage("SWITZERLAND");
                case    CBNCode.CBN_SYR:    return GetImage("SYRIA");
                case    CBNCode.CBN_HGB:    return GetImage("ST_HELENA_GB");
                case    CBNCode.CBN_PGB:    return GetImage("ST_PIERRE_AND_MIQUELON_FRA");
                case    CBNCode.CBN_TJK:    return GetImage("TAJIKISTAN");
                case    CBNCode.CBN_TAN:    return GetImage("TANZANIA");
                case    CBNCode.CBN_THA:    return GetImage("THAILAND");
                case    CBNCode.CBN_TKI:    return GetImage("TOKELAU_ISLANDS_NEW");
                case    CBNCode.CBN_TRI:    return GetImage("TRINIDAD & TOBAGO");
                case    CBNCode.CBN_TUN:    return GetImage("TUNISIA");
                case    CBNCode.CBN_TCI:    return GetImage("TURKS AND CAICOS ISLANDS");
                case    CBNCode.CBN_TUR:    return GetImage("TURKEY");
                case    CBNCode.CBN_TKM:    return GetImage("TURKMENISTAN");
                case    CBNCode.CBN_UGA:    return GetImage("UGANDA");
                case    CBNCode.CBN_UKR:    return GetImage("UKRAINE");
                case    CBNCode.CBN_UAE:    return GetImage("United Arab Emirates");
                case    CBNCode.CBN_USA:    return GetImage("USA");
                case    CBNCode.CBN_URU:    return GetImage("URUGUAY");
                case    CBNCode.CBN_UZB:    return GetImage("UZBEKISTAN");
                case    CBNCode.CBN_VEN:    return GetImage("VENEZUELA");
                case    CBNCode.CBN_VIE:    return GetImage("VIET NAM");
                case    CBNCode.CBN_ISV:    return GetImage("VIRGIN Islands US");
                case    CBNCode.CBN_WLS:    return GetImage("WALES");
                case    CBNCode.CBN_WFR:    return GetImage("WALLIS_AND_FUTUNA_FRA");
                case    CBNCode.CBN_YEM:    return GetImage("YEMEN");
                case    CBNCode.CBN_ZAM:    return GetImage("ZAMBIA");
                case    CBNCode.CBN_ZIM:    return GetImage("ZIMBABWE");
                case    CBNCode.CBN_ZRE:    return GetImage("ZAIRE");
                case    CBNCode.CBN_NKO:    return GetImage("NORTH KOREA");
				case	CBNCode.CBN_MDV:		return GetImage	("MALDIVES");
				case	CBNCode.CBN_MSH:		return GetImage	("MARSHALL ISLANDS");
				case	CBNCode.CBN_OMN:		return GetImage	("OMAN");
				case	CBNCode.CBN_NAU:		return GetImage	("NAURU");
				case	CBNCode.CBN_NIG:		return GetImage	("NIGER");
				case	CBNCode.CBN_SAU:		return GetImage	("SAUDI ARABIA");
				case	CBNCode.CBN_TOG:		return GetImage	("TOGO");
				case	CBNCode.CBN_TON:		return GetImage	("TONGA");
				case	CBNCode.CBN_VAN:		return GetImage	("VANUTAU");
				case	CBNCode.CBN_VAT:		return GetImage	("VATICAN city");
				case	CBNCode.CBN_TUV:		return GetImage	("TUVALU");
				case	CBNCode.CBN_SWA:		return GetImage	("SWAZILAND");
				case	CBNCode.CBN_SIE:		return GetImage	("SIERRA_LEONE");
				case	CBNCode.CBN_SLU:		return GetImage	("SANTA_LUCIA");
				case	CBNCode.CBN_PAP:		return GetImage	("PAPUA");
				case	CBNCode.CBN_SVI:		return GetImage	("SAN_VINCENT");
				case	CBNCode.CBN_SAM:		return GetImage	("SAMOA");
				case	CBNCode.CBN_SKI:		return GetImage	("SKITTS");
				case	CBNCode.CBN_SAL:		return GetImage	("SALOMON ISLANDS");
				case	CBNCode.CBN_RWA:		return GetImage	("RWANDA");
				case	CBNCode.CBN_TWN:		return GetImage	("TAIWAN");
				case	CBNCode.CBN_NIR:		return GetImage	("NORTHERN IRELAND");
				// The parenthesis is not a word break. "UNITED KINGDOM(Great Britain)" becomes
				// "United Kingdom(great Britain).png" because the 'g' follows '(' rather than a
				// space.
				case	CBNCode.CBN_GBR:		return GetImage	("UNITED KINGDOM(Great Britain)");
				case	CBNCode.CBN_SAA	:		return GetImage	("SAARLAND")		;
				// Has no return of its own and falls through, so CBN_YUG gets the same
				// "Serbia.png" as CBN_SER.
				case	CBNCode.CBN_YUG:
				case	CBNCode.CBN_SER:		return GetImage	("SERBIA");
				case	CBNCode.CBN_MNT:		return GetImage	("MONTENEGRO");
				case	CBNCode.CBN_CAT:		return GetImage	("CATALONIA");
				case	CBNCode.CBN_BAS:		return GetImage	("BASQUE");
				case	CBNCode.CBN_KOS:		return GetImage	("KOSOVO");
				// Any code without a case, including values produced by unchecked int casts, maps
				// to "None.png".
				default:							return GetImage	("None");
            }

        }

        /// <summary>
        /// Builds a file name by capitalizing the first character and every character that follows
        /// a space, lower-casing all others, then appending ".png". Example: "SAO TOME &amp;
        /// PRINCIPE" becomes "Sao Tome &amp; Principe.png". An empty string gives ".png", and a
        /// null argument throws on the first ToLower call.
        /// </summary>
        public static string GetImage(string strImage)
        {
            // Both casings are computed once up front, and the loop picks each character from one
            // of them by index. This relies on ToLower and ToUpper keeping the same length as the
            // input, which holds for the names used here.
            string strSmall = strImage.ToLower();
            string strUpper = strImage.ToUpper();
            string strFinal = "";
            for (int c = 0; c < strSmall.Length; c++)
            {

                // Runs of spaces are kept as they are. A character after a space is upper-cased
                // even if it is itself a space, which leaves it unchanged.
                if (c == 0 || (c > 0 && strSmall[c - 1] == ' '))
                    strFinal += (strUpper[c]);
                else
                    strFinal += (strSmall[c]);

            }
            // The suffix is added once after the loop, so the input should be a base name without
            // an extension.
            strFinal += (".png");
            
            return strFinal;
        }

        public int GetCode()
        {
            return 0;
        }
    }

 /// <summary>
 /// Abstract contract for a top-level UI frame. Subclasses supply the pane, menu, layout and dialog
 /// creation and the command-button state. The base class holds the frame name, a command manager
 /// reference and a menu root.
 /// </summary>
 public abstract class UIFrame
    {
        public string m_strName;
        public CommandManager aCommandManager;

        /// <summary>
        /// Adds a single pane described by PaneData. The overload with a container places the pane
        /// inside the given object, and both return the created pane as an untyped object.
        /// </summary>
        public abstract object AddPane(PaneData aPaneData);
        public abstract object AddPane(PaneData aPaneData, object aContainer);
        /// <summary>
        /// Adds several panes in one call, arranged by a pane orientation and docked at a position,
        /// both taken from CBFrame's enums.
        /// </summary>
        public abstract object AddPanes(List<PaneData> vecPaneData, CBFrame.PaneOrientation aOrientation, CBFrame.DockPosition aDockPosition);
        public abstract object AddPanesAsTab(List<PaneData> vecPaneData, CBFrame.DockPosition aDockPosition);
        public abstract void AddFreeSpacePane(PaneData aPaneData);
        /// <summary>
        /// Each frame instance starts with its own empty MenuRoot, so CreateMenu implementations
        /// can add to it without creating one first.
        /// </summary>
        public MenuRoot m_aMenuRoot=new MenuRoot();
        public abstract void CreateMenu();
        public abstract void CreatePanes();
        public abstract void LoadLayout();
        public abstract void SaveLayout();
        public abstract void CreateDialog();

        public abstract void OnOrientationChanged(string strOrientation);
        public abstract void Destroy();
        /// <summary>
        /// Enables or disables the UI element bound to a numeric command id.
        /// </summary>
        public abstract void EnableButton(int nCommandId, bool bEnabled);
    }

 /// <summary>
 /// Base for UI controls that wrap an untyped underlying control object. OnShake and SetLanguage do
 /// nothing by default, so subclasses override only what they need.
 /// </summary>
 public abstract class UIControl
    {
        public object m_aControl;

        public virtual void OnShake()
        {
        }

        public virtual void SetLanguage()
        { }
        /// <summary>
        /// Drops the reference to the wrapped control. Overrides should call the base so that
        /// m_aControl is cleared.
        /// </summary>
        public virtual void Destroy()
        {
            m_aControl = null;
        }
    }

 /// <summary>
 /// Control that carries a SubFrame root and a LayoutManager. The constructor sets neither, so both
 /// stay null until assigned from outside.
 /// </summary>
 public class UICustom : UIControl
    {
        public SubFrame m_aRoot { get; set; }
        public LayoutManager aLayoutManager;

 public UICustom() {
 }
    
 }

 /// <summary>
 /// Base media frame: a timestamp, a frame type and a raw byte payload deserialized from a
 /// DataBuffer.
 /// </summary>
 public class MediaFrame
    {
        public int m_nTimeStamp;
        public MediaFrameType m_eType;
        /// <summary>
        /// Created empty with each frame. ReadFromDataBuffer appends to it, so reading twice into
        /// the same object concatenates both payloads.
        /// </summary>
        public List<byte> m_pData = new List<byte>();

        /// <summary>
        /// Reads, in this order, the timestamp, the type and the payload length, then that many
        /// single bytes. The order must match how the buffer was written, because every later read
        /// depends on the earlier ones.
        /// </summary>
        public virtual void ReadFromDataBuffer(DataBuffer rBuf)
        {
            m_nTimeStamp = rBuf.ReadInt();
            // The integer is cast to MediaFrameType without checking, so unknown type values are
            // kept as unnamed enum values.
            m_eType = (MediaFrameType)rBuf.ReadInt();
            // The payload length comes from the buffer itself. A zero or negative value skips the
            // byte loop and leaves m_pData unchanged.
            int nDataSize = rBuf.ReadInt();
            for (int i = 0; i < nDataSize; i++)
            {
                m_pData.Add(rBuf.ReadByte());
            }
        }
    }

 /// <summary>
 /// Media frame with a rectangle: a start point and a size, read after the common header and
 /// payload.
 /// </summary>
 public class VideoFrame : MediaFrame
    {
        public CBPoint m_ptStart = new CBPoint();
        public CBSize m_szSize = new CBSize();

        /// <summary>
        /// The base fields must be read first, because the rectangle follows the payload in the
        /// buffer. Four shorts then follow in the order x, y, width, height.
        /// </summary>
        public override void ReadFromDataBuffer(DataBuffer rBuf)
        {
            base.ReadFromDataBuffer(rBuf);
            short sx = rBuf.ReadShort();
            short sy = rBuf.ReadShort();
            short sw = rBuf.ReadShort();
            short sh = rBuf.ReadShort();
            // Replaces the default point and size created by the field initializers with the
            // values just read.
            m_ptStart = new CBPoint(sx, sy);
            m_szSize = new CBSize(sw, sh);
        }
    }

 /// <summary>
 /// Holds a major and minor version as 16-bit signed values, through pass-through properties with
 /// no validation.
 /// </summary>
 public class SFVersion
    {
          private short major;
          private short minor;
          public Int16 Major
            {
                get { return major; }
                set { major = value; }
            }
            public Int16 Minor
            {
                get { return minor; }
                set { minor = value; }
            }
    }

 /// <summary>
 /// Base for readers of fixed-length binary records. Each Read call returns one decoded record, and
 /// subclasses typically collect the results in data. Length is the size of one record in bytes.
 /// </summary>
 abstract class StructureBuilder
      {
            /// <summary>
            /// Collected records, in read order. Reset replaces the list rather than clearing it,
            /// so arrays returned earlier by Data are unaffected.
            /// </summary>
            protected List<object> data;

            public abstract object Read(BinaryReader br);
            public abstract void Write(BinaryWriter bw, object o);
            public abstract int Length { get; }

            /// <summary>
            /// Calls Reset so that data is never null, even before the first Read.
            /// </summary>
            public StructureBuilder()
            {
                  Reset();
            }

            public void Reset()
            {
                  data = new List<object>();
            }

            public object[] Data
            {
                  get
                  {
                        // List.ToArray returns a new array on each access, so callers get a
                        // snapshot and cannot add to or remove from the builder's list through it.
                        return data.ToArray();
                  }
            }// Data
      }
 /// <summary>
 /// Reads fixed 38-byte preset records and later assigns each preset its run of zones. A preset's
 /// zone range ends just before the next preset's first zone, so the ranges are settled in two
 /// passes: Read for every record, then LoadZones once.
 /// </summary>
 class PresetBuilder : StructureBuilder
    {
        /// <summary>
        /// The preset read most recently. The next Read uses it to set that preset's end index.
        /// </summary>
        private Preset lastPreset;

        /// <summary>
        /// Decodes one record in this layout: a 20-byte name, three 16-bit values (patch number,
        /// bank, first zone index), then three 32-bit values (library, genre, morphology).
        /// BinaryReader reads all of these as little-endian. The total is 20 + 3×2 + 3×4 = 38
        /// bytes, which matches Length.
        /// </summary>
        public override object Read(BinaryReader br)
        {
            Preset p = new Preset();

            // The name field always takes all 20 bytes, whatever the length of the text, so the
            // next field begins at a fixed offset.
            string name = Encoding.UTF8.GetString(br.ReadBytes(20), 0, 20);
            // A name shorter than the field is padded with NUL characters. Everything from the
            // first NUL on is dropped. A name that fills all 20 bytes has no NUL and is kept
            // whole.
            if (name.IndexOf('\0') >= 0)
            {
                name = name.Substring(0, name.IndexOf('\0'));
            }
            p.Name = name;
            p.PatchNumber = br.ReadUInt16();
            p.Bank = br.ReadUInt16();
            p.startPresetZoneIndex = br.ReadUInt16();
            p.library = br.ReadUInt32();
            p.genre = br.ReadUInt32();
            p.morphology = br.ReadUInt32();


            // The first record has no predecessor. For each later record, the previous preset's
            // range ends one zone before this record's range starts.
            if (lastPreset != null)
            {
                // Example: if the previous preset starts at zone 4 and this one at zone 7, the
                // previous end becomes 6, which gives 3 zones. The subtraction is done in int and
                // cast back, so a start of 0 makes the previous end 65535.
                lastPreset.endPresetZoneIndex = (ushort)(p.startPresetZoneIndex - 1);
            }

            // Each record is added to data, including the final one, whose end index is never set
            // because no record follows it.
            data.Add(p);
            lastPreset = p;
            return p;
        }

        public override void Write(BinaryWriter bw, object o)
        {
            Preset p = (Preset)o;
        }

        /// <summary>
        /// Fixed record size that a caller can use to work out how many records fit in a chunk.
        /// </summary>
        public override int Length
        {
            get { return 38; }
        }

        /// <summary>
        /// Must be called after every Read. Each preset except the last receives a copy of its
        /// zones, and the last entry is then removed from data. With no presets read, the loop does
        /// not run and RemoveAt(-1) throws ArgumentOutOfRangeException. A second call would remove
        /// another real preset.
        /// </summary>
        public void LoadZones(Zone[] presetZones)
        {
            // All but 1 (last known)
            for (int i = 0; i < data.Count - 1; i++)
            {
                // The cast assumes data holds only Preset objects, which holds as long as Read is
                // the only thing that adds to it.
                Preset p = (Preset)data[i];
                // include so p.endPresetZone is valid, and zones are right
                p.Zones = new Zone[p.endPresetZoneIndex - p.startPresetZoneIndex + 1];
                // Copies zones start through end from the shared zone array into the preset's own
                // array. Array.Copy throws if that range runs past the end of presetZones.
                Array.Copy(presetZones, p.startPresetZoneIndex, p.Zones, 0, p.Zones.Length);
            }
            // Last preset is junk
            data.RemoveAt(data.Count - 1);
        }

        /// <summary>
        /// Returns a new array of the presets currently held: before LoadZones, every record read;
        /// after it, all but the last.
        /// </summary>
        public Preset[] Presets
        {
            get
            {
                List<Preset> ret = new List<Preset>();
                foreach (object o in this.data)
                {
                    // An "as" conversion that would give null for any non-Preset entry; the array
                    // can hold nulls only if something other than Read added to data.
                    ret.Add(o as Preset);
                }
                return ret.ToArray();
            }
        }
    }

}
