/*
 * Turns a resource change into one readable line. The first switch adds a prefix from the
 * operation type, the second appends a description from the resource type, and both run on every
 * call. Example: ADD with GOLD and data 50 gives "add gold : 50". Operation and resource types
 * without a case add nothing, so a pair that matches neither switch returns an empty string.
 */
using System.Collections.Generic;
using System.Text;
using LogSupport.helpers;
using LitJson;
using System.Collections;
using utils;

namespace LogSupport
{
    public class UserResourcesParser
    {
        
        /// <summary>
        /// data has a different shape per case: a Dictionary&lt;string, object&gt; for the level,
        /// item, post, offer and balance operations, an IDictionary or JsonData for item lists, and
        /// otherwise a value appended in its string form.
        /// </summary>
        public string parse(object data, LocalDataManager.ResourseType rType, LocalDataManager.OperationType oType)
        {
            StringBuilder sb = new StringBuilder();
            switch (oType)
            {
                case LocalDataManager.OperationType.ADD:
                    sb.Append("add ");
                    break;

                case LocalDataManager.OperationType.DEC:
                    sb.Append("dec ");
                    break;

                case LocalDataManager.OperationType.SET:
                    sb.Append("set ");
                    break;

                case LocalDataManager.OperationType.GET:
                    sb.Append("get ");
                    break;

                case LocalDataManager.OperationType.USE:
                    sb.Append("use ");
                    break;
                
                case LocalDataManager.OperationType.AUTORIZE:
                    // AUTORIZE writes a full sentence with no trailing space, while the short verb
                    // prefixes above end in a space so they join the resource text.
                    sb.Append("Autorization start...");
                    break;

                case LocalDataManager.OperationType.LEVEL_START:
                    // data must be a Dictionary<string, object> with keys l and i; any other type
                    // makes level0 null so the indexer throws, and a missing key throws
                    // KeyNotFoundException.
                    Dictionary<string, object> level0 = data as Dictionary<string, object>; 
                    string sgold = level0["i"] != string.Empty ? ", items = " + level0["i"] : string.Empty;
                    sb.Append("Level start id = " + level0["l"] + sgold);
                    break;       
               
                case LocalDataManager.OperationType.LEVEL_END:
                    Dictionary<string, object> level1 = data as Dictionary<string, object>;
                    // s is unboxed to int, so it must hold a boxed int; 1 prints complete and any
                    // other value prints lose.
                    sb.Append("Level end id = " + level1["l"] + ", earned gold = " + level1["g"] + ", status = " +	((int)level1["s"] == 1 ? "complete" : "lose") + ", hearts count = " +level1["h"]);
                    break;

                case LocalDataManager.OperationType.ITEMS_BUY:
                    Dictionary<string, object> itemBuy = data as Dictionary<string, object>;
                    sb.Append("Item buy id = " + itemBuy["i"]);
                    break;

                case LocalDataManager.OperationType.ITEMS_USE:
                    Dictionary<string, object> itemUse = data as Dictionary<string, object>;
                    sb.Append("Item use id = " + itemUse["i"]);
                    break;
                    
                case LocalDataManager.OperationType.POST_OPEN:
                    Dictionary<string, object> postId = data as Dictionary<string, object>;
                    sb.Append("Post open, id = " + postId["i"]);
                    break;
               
                case LocalDataManager.OperationType.BUY_SECOND_OFFER:
                    Dictionary<string, object> offerId = data as Dictionary<string, object>;
                    sb.Append("Buy offer, id = " + offerId["i"]);
                    break;

                case LocalDataManager.OperationType.CURRENCY_BALANCE:
                    Dictionary<string, object> joCurrency = data as Dictionary<string, object>;
                    // Expects the keys m, g, k, e and et; each value is printed in its string
                    // form.
                    sb.Append("User's currency  balance, money = " + joCurrency["m"] + ", gold = " + joCurrency["g"] + ", keys = " + joCurrency["k"] + ", energy = " + joCurrency["e"] + ", energy_time = " + joCurrency["et"]);
                    break;
            }

            switch (rType)
            {
                case LocalDataManager.ResourseType.MONEY:
                    // Simple resources add data through string concatenation, so a null data
                    // prints nothing after the colon.
                    sb.Append("money : " + data);
                    break;

                case LocalDataManager.ResourseType.GOLD:
                    sb.Append("gold : " + data);
                    break;

                case LocalDataManager.ResourseType.KEYS:
                    sb.Append("keys : " + data);
                    break;

                case LocalDataManager.ResourseType.ENERGY:
                    sb.Append("energy : " + data);
                    break;

                case LocalDataManager.ResourseType.ENERGY_MAX:
                    sb.Append("max energy : " + data);
                    break;

                case LocalDataManager.ResourseType.ENERGY_TIME:
                    sb.Append("energy time : " + data);
                    break;

                case LocalDataManager.ResourseType.INFINITY_ENERGY_TIME:
                    sb.Append("infinity energy time : " + data);
                    break;
               
                // For ITEMS the operation type is checked again to choose how data is read; any
                // other operation type leaves only the items heading.
                case LocalDataManager.ResourseType.ITEMS:
                    sb.Append("items :\n");
                    switch (oType)
                    {
                        case LocalDataManager.OperationType.ADD:
                            // Entries are appended back to back with no separator: {3: 2, 7: 1}
                            // gives "item id = 3 count = 2item id = 7 count = 1".
                            IDictionary kol = (IDictionary) data;
                            foreach (var k in kol.Keys)
                            {
                                sb.Append("item id = " + k + " count = " + kol[k]);
                            }
                            break;
                        
                        case LocalDataManager.OperationType.SET:
                        case LocalDataManager.OperationType.GET:
                            // A null data adds only the heading; otherwise each item key whose
                            // JsonData has a c field adds one line, and items without c are
                            // skipped.
                            if (data != null)
                            {
                                JsonData source = (JsonData) data;
                                ICollection keys = ((IDictionary) source).Keys;
                                foreach (string k in keys)
                                {
                                    JsonData sourceConfig = source[k];
                                    if (sourceConfig.hasOwnProperty("c"))
                                    {
                                        sb.Append(" id = " + k + " count = " + sourceConfig["c"] + "\n");
                                    }
                                }
                            }
                            break;

                        case LocalDataManager.OperationType.USE:
                            // USE passes a single item id as data.
                            sb.Append("item id = " + data);
                            break;
                    }
                break;
            }
            return sb.ToString();
        }
    }
}
