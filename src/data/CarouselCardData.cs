/*
 * Maps one carousel card entry into plain fields through Util.Opt* reads. The pet id comes from
 * "parrot_id", the rarity from "rarity_id" and the texture path from "texture".
 */
using System.Collections;
using UnityEngine;
using util;

namespace data
{
    public class CarouselCardData
    {
        public int dogId;
        public string title;
        public int level;
        public int geneId;
        public string texturePath;
        public string specieName;
        public int rarity;

        public CarouselCardData(IDictionary json)
        {
            dogId = Util.OptInt(json, "parrot_id");
            title = Util.OptString(json, "title");
            level = Util.OptInt(json, "level");
            geneId = Util.OptInt(json, "gene_id");
            texturePath = Util.OptString(json, "texture");
            specieName = Util.OptString(json, "specie_name");
            rarity = Util.OptInt(json, "rarity_id");
        }
    }
}
