/*
 * Parses one breeding record from a JSON dictionary into parent ids and names, species, pet and
 * cage ids, and optional elixir data, and can copy part of that record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;
using data;

using util;
using animation;

using manager;
public class BreedLogData
	{
	public string firstParentId;
	public string secondParentId;
	public string birdsSpecie;
	
	public int userPetId;
	public string parrotId;
	public int petCurCageId;
	
	public string name;
	public string fatherName;
	public string motherName;
	public int elixirId;
	public ElixirData elixirData;

	public BreedLogData ()
		{
		}
		
	/// <summary>
	/// Required keys are read through the indexer and ToString, so a missing key or a null value
	/// throws. user_parrot_id and user_cage_id must be integer text. Only elixir_id and elixir_data
	/// are optional.
	/// </summary>
	public BreedLogData (IDictionary curJsonObj)
		{
		firstParentId = curJsonObj ["parrot_id_mother"].ToString ();
		secondParentId = curJsonObj ["parrot_id_father"].ToString ();
		parrotId = curJsonObj ["parrot_id"].ToString ();
		userPetId = int.Parse (curJsonObj ["user_parrot_id"].ToString ());
		petCurCageId = int.Parse (curJsonObj ["user_cage_id"].ToString ());
		name = curJsonObj ["name"].ToString ();
		elixirId = Util.OptInt (curJsonObj, "elixir_id");
		birdsSpecie = curJsonObj ["specie"].ToString ();
		fatherName = curJsonObj ["father_name"].ToString ();
		motherName = curJsonObj ["mother_name"].ToString ();

		if (curJsonObj.Contains ("elixir_data")) {
			var elixirJson = (IDictionary) curJsonObj ["elixir_data"];	
			elixirData = new ElixirData(elixirJson);
		}
		}

	/// <summary>
	/// The copy leaves birdsSpecie, both parent names and elixirData unset.
	/// </summary>
	public BreedLogData clone ()
		{
		BreedLogData curLogData = new BreedLogData ();
		
		curLogData.firstParentId = this.firstParentId;
		curLogData.secondParentId = this.secondParentId;
		curLogData.parrotId = this.parrotId;
		curLogData.userPetId = this.userPetId;
		curLogData.petCurCageId = petCurCageId;
		curLogData.name = this.name;
		curLogData.elixirId = elixirId;
		return curLogData;
		}
	}
