/*
 * Holds a cross gene id with the two parent gene ids it comes from, read from the JSON keys
 * gene_id1 and gene_id2.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using util;

namespace data
{
	public class CrossGeneData
	{
		public string geneID;
		public int fathergeneID;
		public int mothergeneID;

		public CrossGeneData (IDictionary json)
		{
			geneID = util.Util.OptString(json, "cross_gene_id",null);
			fathergeneID =  util.Util.OptInt(json, "gene_id1",0);
			mothergeneID = util.Util.OptInt(json, "gene_id2",0);
		}

		void Start () {
	
		}
	
		void Update () {
	
		}
	}
}
