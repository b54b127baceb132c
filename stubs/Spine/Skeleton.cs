// Stand-in for the Spine runtime's Skeleton, Bone and Slot: the live pose made from a SkeletonData, found by name.
using System;

namespace Spine
{
	public class Skeleton
	{
		public SkeletonData data;
		internal readonly ExposedList<Bone> bones = new ExposedList<Bone>();
		string skin;

		public Skeleton(SkeletonData data)
		{
			this.data = data;
			foreach (BoneData b in data.bones) bones.Add(new Bone { data = b });
			foreach (SlotData s in data.slots) Slots.Add(new Slot { data = s });
			SetToSetupPose();
		}

		public SkeletonData Data { get { return data; } }
		public ExposedList<Slot> Slots { get; } = new ExposedList<Slot>();

		public Bone FindBone(string boneName)
		{
			int i = FindBoneIndex(boneName);
			return i < 0 ? null : bones.Items[i];
		}

		public int FindBoneIndex(string boneName) { return data.FindBoneIndex(boneName); }

		public void SetToSetupPose()
		{
			foreach (Bone b in bones)
			{
				b.x = b.data.x;
				b.y = b.data.y;
				b.scaleX = b.data.scaleX;
				b.scaleY = b.data.scaleY;
			}
			SetSlotsToSetupPose();
		}

		public void SetSlotsToSetupPose()
		{
			foreach (Slot s in Slots)
			{
				s.r = s.data.R;
				s.g = s.data.G;
				s.b = s.data.B;
				s.a = s.data.A;
			}
		}

		public void SetSkin(string skinName)
		{
			if (!data.skins.Contains(skinName)) throw new ArgumentException("Skin not found: " + skinName);
			// Only the name is kept and no slot's attachments change, unlike Spine, which applies
			// the skin's attachments to the slots.
			skin = skinName;
		}
	}

	public class Bone
	{
		public BoneData data;
		public float x, y, scaleX, scaleY;
	}

	public class Slot
	{
		public SlotData data;
		public float r, g, b, a;

		public SlotData Data { get { return data; } }
	}
}
