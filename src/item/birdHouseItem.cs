/*
 * A bird house that holds up to three bird objects and shows one pair of eyes per bird inside.
 * Start creates three eye objects from the textures in Resources/Eyes and parents them to the
 * house; AcceptBird, ReleaseBird and ReleaseBirds change the bird list, and ShowEyes lights as
 * many eye slots as there are birds. A tap in interaction mode releases every bird.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace item
{
	public class BirdHouseItem: ItemController
	{
        /// <summary>
        /// ShowEyes, HideEyes and Start index birdHouseEyes from 0 to this count minus 1, so the
        /// eye list must hold this many entries.
        /// </summary>
        private int birdsMaxCount = 3;
        public List<GameObject> birdsInside = new List<GameObject>();
        public List<GameObject> birdHouseEyes = new List<GameObject>();

		public BirdHouseItem()
		{
		}

        public void AcceptBird(GameObject birdGameObject)
        {
            // When full, the oldest bird at index 0 leaves the list and is not reactivated: with
            // A, B, C inside, accepting D leaves B, C, D.
            if (birdsInside.Count == birdsMaxCount)
            {
                GameObject birdToRemove = birdsInside[0];
                birdsInside.Remove(birdToRemove);
            }
            birdsInside.Add(birdGameObject);
            ShowEyes();
        }

        public void ReleaseBird(GameObject birdGameObject) 
        {
            if (birdsInside.Count > 0)
            {
                // Stops any tween on the bird before showing it again, then drops it from the list
                // and refreshes the eyes for the new count.
                DOTween.Kill(birdGameObject.transform);
                birdGameObject.SetActive(true);
                birdsInside.Remove(birdGameObject);
                ShowEyes();
            }
        }

        public void ReleaseBirds()
        {
            for (int i = 0; i < birdsInside.Count; i++)
            {
                DOTween.Kill(birdsInside[i].transform);
                birdsInside[i].SetActive(true);
                // The eyes are hidden inside the bird loop, so they are only hidden when at least
                // one bird was inside.
                for (int j = 0; j < birdHouseEyes.Count; j++)
                {
                    birdHouseEyes[j].GetComponent<BirdHouseItemEyes>().timer.pause();
                    birdHouseEyes[j].GetComponent<BirdHouseItemEyes>().inHouse = false;
                    birdHouseEyes[j].SetActive(false);
                }
            }
            birdsInside.Clear();
        }

        public void ShowEyes()
        {
            UpdateEyesPosition();
            int i = 0;
            // Slots follow the count, not which birds are inside: with two birds, slots 0 and 1
            // show and slot 2 hides. A slot already marked inHouse keeps its running timer, so its
            // blink cycle is not restarted.
            for (i = 0; i < birdsInside.Count; i++)
            {
                if (!birdHouseEyes[i].GetComponent<BirdHouseItemEyes>().inHouse)
                {
                    birdHouseEyes[i].SetActive(true);
                    birdHouseEyes[i].GetComponent<BirdHouseItemEyes>().inHouse = true;
                    birdHouseEyes[i].GetComponent<BirdHouseItemEyes>().timer.reset();
                    birdHouseEyes[i].GetComponent<BirdHouseItemEyes>().timer.start();
                }
            }
            for (; i < birdsMaxCount; i++)
            {
                birdHouseEyes[i].SetActive(false);
                birdHouseEyes[i].GetComponent<BirdHouseItemEyes>().inHouse = false;
                birdHouseEyes[i].GetComponent<BirdHouseItemEyes>().timer.pause();
            }
        }

        public void HideEyes()
        {
            // Hides and pauses every eye without changing birdsInside, so a later ShowEyes brings
            // them back.
            for (int i = 0; i < birdsMaxCount; i++)
            {
                birdHouseEyes[i].SetActive(false);
                birdHouseEyes[i].GetComponent<BirdHouseItemEyes>().inHouse = false;
                birdHouseEyes[i].GetComponent<BirdHouseItemEyes>().timer.pause();
            }
        }

        public bool MouseDown()
        {
            // Outside interaction mode the tap is not consumed and touch state is untouched;
            // inside it, the birds are released and longTouchTimer and isTouchStarted from the
            // base class begin tracking the touch.
            if (manager.GameModeManager.instance.IsInteractionMode())
            {
                ReleaseBirds();
            }
            else
            {
                return false;
            }
            longTouchTimer = 0;
            isTouchStarted = true;
            return true;
        }

        public override void Start()
		{
			base.Start ();
            // At least three textures must load from there; eye i uses texture i, and each eye
            // starts hidden until ShowEyes turns it on.
            Texture2D[] tempTexture = Resources.LoadAll<Texture2D>("Eyes");
            GameObject tempGameObject = null;
            BirdHouseItemEyes newItem = null;
            for (int i = 0; i < birdsMaxCount; i++)
            {
                tempGameObject = new GameObject();
                newItem = tempGameObject.AddComponent<BirdHouseItemEyes>();
                newItem.InitEyes(tempTexture[i], scene);
                newItem.transform.parent = gameObject.transform;
                newItem.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                birdHouseEyes.Add(tempGameObject);

                tempGameObject.SetActive(false);
            }           
            
            UpdateEyesPosition();
		}

        public void UpdateEyesPosition()
        {
            BirdHouseItemEyes testItem = null;
            float width;
            float height;
            for (int i = 0; i < birdHouseEyes.Count; i++)
            {
                testItem = birdHouseEyes[i].GetComponent<BirdHouseItemEyes>();
                width = testItem.width / 2;
                height = testItem.height / 2;
            }
        }
		
		public override void Update()
		{
			base.Update();
		}
	}
}
