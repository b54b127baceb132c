/*
 * Holds ten integer body traits read from a JSON dictionary. All of them are set only in the
 * constructor. Any exception during the reads is written to the Unity log and swallowed. Traits
 * read before the failure keep their values, and the rest stay 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;

namespace data
{
    public class ShopBirdDataProperties
    {
        public ShopBirdDataProperties(IDictionary propertiesJSON)
        {
            // The reads run in declaration order. For example, if reading "ears" throws, Tail
            // through Mouth are set and Ears through Pattern remain 0.
            try
            {
                Tail = Util.OptInt(propertiesJSON, "tail");
                Tall = Util.OptInt(propertiesJSON, "tall");
                Long = Util.OptInt(propertiesJSON, "long");
                Mouth = Util.OptInt(propertiesJSON, "mouth");
                Ears = Util.OptInt(propertiesJSON, "ears");
                Eyes = Util.OptInt(propertiesJSON, "eyes");
                Nose = Util.OptInt(propertiesJSON, "nose");
                Curvytail = Util.OptInt(propertiesJSON, "curvytail");
                Hairy = Util.OptInt(propertiesJSON, "hairy");
                Pattern = Util.OptInt(propertiesJSON, "pattern");
            }
            catch (System.Exception e)
            {
                // Logs the message and stack trace instead of rethrowing, so construction always
                // returns an object.
                Debug.Log(e.Message + " " + e.StackTrace);
            }
        }

        public int Tail
        {
            get; private set;
        }

        public int Tall
        {
            get; private set;
        }

        public int Long
        {
            get; private set;
        }

        public int Mouth
        {
            get; private set;
        }

        public int Ears
        {
            get; private set;
        }
        public int Eyes
        {
            get; private set;
        }

        public int Nose
        {
            get; private set;
        }

        public int Curvytail
        {
            get; private set;
        }

        public int Hairy
        {
            get; private set;
        }

        public int Pattern
        {
            get; private set;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
