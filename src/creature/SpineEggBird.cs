/*
 * Builds a Spine egg at runtime from resources under "Eggs/<eggType>", adds a box collider, tints
 * colour slots for coloured eggs, and then places the egg in the scene. InitSpineEgg must run
 * before the positioning methods, because it sets scene. It calls InitEggPosition itself unless
 * the scene's setBgSize flag is set. RepositionItem picks a random screen point the first time and
 * reuses the current position after that. SetPositionFromScreenByY turns that point into a world
 * position, takes its depth from Get_Z_By_Y clamped to zMin..zMax, and pins y to eggY.
 */
using UnityEngine;
using animation;
using DG.Tweening;
using System.Collections.Generic;
using util;
using System.Collections;

namespace creature
{

	public class SpineEggBird : SpineAnimationController
	{
		public DogAI birdController{
			get;
			set;
		}

		GameScene scene;

		public Vector3 v;
		public float eggY;

		public float zMax;
		public float zMin;
		public bool wasInited = false;

		private readonly int ORDINARY_EGG_TYPE = 1;
		private readonly int COLOURED_EGG_TYPE = 2;

		/// <summary>
		/// Spawn range is given on an 800x480 reference screen and scaled to the real screen size
		/// in RepositionItem.
		/// </summary>
		private static readonly Vector2 eggRandPositionMin = new Vector2(400, 8);
		private static readonly Vector2 eggRandPositionMax = new Vector2(692, 20);

		public override void Start()
		{
		}

		public void InitSpineEgg(int eggType, IList colors)
		{
			scene = GameScene.instance;
			string eggFileName = "Eggs/" + eggType;
			atlasData = ScriptableObject.CreateInstance<AtlasAsset>();
			playerData = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			atlasData.atlasFile = new MyTextAsset(Resources.Load<TextAsset>(eggFileName + "/skeleton.atlas"));
			atlasData.materials = loader.DataLoader.getInstance ().GetMaterialByTexturePath(eggFileName + "/skeleton", true);

			playerData.atlasAssets = new AtlasAsset[1];
			playerData.atlasAssets[0] = atlasData;
			playerData.skeletonJSON = new MyTextAsset(Resources.Load<TextAsset>(eggFileName + "/skeleton"));
			playerData.scale = 0.0023f;

			playerAnim = gameObject.AddComponent<SkeletonAnimation>();
			playerAnim.skeletonDataAsset = playerData;
			playerAnim.skeletonDataAsset.atlasAssets[0].Reset();
			playerAnim.skeletonDataAsset.Reset();
			playerAnim.state = new Spine.AnimationState(playerAnim.skeletonDataAsset.GetAnimationStateData());
			playerAnim.calculateNormals = true;
			playerAnim.AnimationName =  "animation";
			playerAnim.loop = true;
			playerAnim.Initialize(false);

			BoxCollider2D col = gameObject.AddComponent<BoxCollider2D>();
			col.offset = new Vector2(0,0.2f);
			// Collider size is the skeleton's setup width and height, scaled by the same factor as
			// the skeleton data.
			col.size = new Vector2(playerAnim.skeleton.Data.Width, playerAnim.skeleton.Data.Height) * playerData.scale;

			if (eggType == COLOURED_EGG_TYPE)
			{
				if (colors != null)
				{
					var slots = new List<Spine.SlotData>();
					foreach (var slot in playerAnim.skeleton.Slots)
					{
						if (slot.Data.Name.Contains("color"))
						{
							slots.Add(slot.data);
						}
					}

					var colours = new List<Color32>(slots.Count);
					// Colours are spread over the slots in order. Each colour covers slots.Count /
					// colors.Count slots, and the first remainder colours take one more slot each.
					// For example, 5 slots and 2 colours give 3 slots, then 2.
					var colourPartCount = slots.Count/colors.Count;
					var extraPartCount = slots.Count%colors.Count;

					for (int i = 0; i < colors.Count; i++)
					{
						for (int j = 0; j < colourPartCount; j++)
						{
							colours.Add(colors[i].ToString().HexToColor());
						}

						if (extraPartCount > 0)
						{
							colours.Add(colors[i].ToString().HexToColor());
							extraPartCount--;
						}
					}

					for (var i = 0; i < slots.Count; i++)
					{
						var slot = slots[i];
						var color = colours[i];
						// Color32 channels run from 0 to 255, while slot data stores floats from 0
						// to 1.
						slot.R = (float)color.r/255;
						slot.G = (float)color.g/255;
						slot.B = (float)color.b/255;
						slot.A = (float)color.a/255;
					}
				}

				// Slot-data colours reach the live slots only when they are reset to the setup
				// pose.
				playerAnim.skeleton.SetSlotsToSetupPose();
			}

			if (!scene.setBgSize)
			{
				InitEggPosition();
			}
		}

		public void InitEggPosition()
		{
			eggY = scene.bottomItemsY;

			RepositionItem();
		}

		public void RepositionItem()
		{
		if (wasInited)
		{
			v = Camera.main.WorldToScreenPoint(transform.position);
		}
		else
		{
			v = new Vector2(
				Random.Range(eggRandPositionMin.x, eggRandPositionMax.x) / 800 * Screen.width,
				Random.Range(eggRandPositionMin.y, eggRandPositionMax.y) / 480 * Screen.height);

			wasInited = true;
		}

		v = Util.GetWorldPositionOnPlane(v,0);

		bool isAlive = false;

		SetPositionFromScreenByY(v);
	}
	
	private void SetPositionFromScreenByY(Vector3 vec)
	{		
		float Z = Get_Z_By_Y(vec.y, zMax, zMin);
		
		vec = Camera.main.WorldToScreenPoint(vec);
		vec = Util.GetWorldPositionOnPlane(vec,Z);
				
		vec.y = eggY;
		vec.z = Z;
		
		transform.position = vec;
	}

		public float Get_Z_By_Y(float y, float maxLimit, float minLimit)
		{
			// Example: with camera z at -10, y = 2 and eggY = 1, the value is 10 * 1 / 2 = 5,
			// which is then clamped to zMax if zMax is below 5.
			float value = Mathf.Abs(Camera.main.transform.position.z) * (y - eggY) / Mathf.Abs(y);
			return value > maxLimit ? maxLimit : value < minLimit ? minLimit : value;
		}
	}
}
