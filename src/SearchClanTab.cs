/*
 * Declares a MonoBehaviour whose constructor, Start and Update all have empty bodies.
 */
using UnityEngine;

public class SearchClanTab : MonoBehaviour
{

    public SearchClanTab()
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }

}
