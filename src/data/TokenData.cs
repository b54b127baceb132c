/*
 * Holds a token id, name, count and icon. A token can be built from values, or from JSON keyed by
 * "id" or "token_id". Clone copies id, count and icon into a new object and leaves name unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

namespace data
{
    public class TokenData
    {
        public int id;
        public string name;
        public int count;
        public int icon;

        public TokenData() { }

        public TokenData(int id, int count)
        {
            this.id = id;
            this.count = count;
        }

        public TokenData(IDictionary json)
        {

            // "id" wins over "token_id". With neither key id stays 0, and {"token_id":3,"count":2}
            // gives id 3 and count 2.
            if (json.Contains("id"))
            {
                id = Util.OptInt(json, "id");
                
            }
            else if (json.Contains("token_id"))
            {
                id = Util.OptInt(json, "token_id");
            }
            count = Util.OptInt(json, "count");

            icon = Util.OptInt(json, "token_icon");
        }

        public TokenData Clone()
        {
            TokenData newObj = new TokenData();
            newObj.id = id;
            newObj.count = count;
            newObj.icon = icon;
            return newObj;
        }
    }
}
