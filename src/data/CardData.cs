/*
 * Holds a card's id, count, icon and name parsed from a map, and offers Clone to make a copy.
 */
using UnityEngine;
using System.Collections;
using util;
using System.Collections.Generic;
using System;
namespace data
{
    public class CardData : ObjectData
    {
        public int id;
        public int count;
        public int icon;
        public string cardName;

        public CardData()
        {

        }

        public CardData(IDictionary json)
        {
            count = Util.OptInt(json, "count");
            cardName = Util.OptString(json, "card_name");
            // The id comes from "id" when present, else from "card_id". With neither key it stays
            // 0, and icon likewise stays 0 without "icon".
            if (json.Contains("id"))
            {
                id = Util.OptInt(json, "id");
            }
            else if (json.Contains("card_id"))
            {
                id = Util.OptInt(json, "card_id");
            }
            if (json.Contains("icon"))
            {
                icon = Util.OptInt(json, "icon");
            }
        }

        /// <summary>
        /// Copies all four fields into a new CardData. They are ints and a string, so the copy does
        /// not share mutable state.
        /// </summary>
        public CardData Clone()
        {
            CardData tempCardData = new CardData();
            tempCardData.id = id;
            tempCardData.count = count;
            tempCardData.icon = icon;
            tempCardData.cardName = cardName;
            return tempCardData;
        }
    }
}
