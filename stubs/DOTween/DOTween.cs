// Stand-in for DOTween's static DOTween class: the game starts no DOTween tween, it only kills a target's tweens.
namespace DG.Tweening
{
	public static class DOTween
	{
		// returns how many tweens were killed; nothing here ever starts one, so there is none to kill
		public static int Kill(object targetOrId, bool complete = false) { return 0; }
	}
}
