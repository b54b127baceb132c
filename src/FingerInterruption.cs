/*
 * An interruption that stops the dog if it is moving and then plays "Finger1" or "Finger2" at
 * random. If neither exists it falls back to "Finger", and if that is missing too it completes as
 * failed. Completing removes the dog's happy particles.
 */
using UnityEngine;
using util;



public class FingerInterruption : Interruption
{
    public static readonly int randomAnimCount = 2;

    public static readonly string animName = "Finger";

    public FingerInterruption(DogAI dog, GameScene scene, string name, int layer)
        : base(dog, scene, name, layer){}

    public override void StartAction()
    {
        base.StartAction();
        if(dog.IsMoving()){
            dog.StopMoving(StartFinger);
        } else {
            StartFinger();
        }
    }

    public void StartFinger()
    {
        // An interrupt that arrived while the dog was stopping ends this one without animating.
        if (onInterrupt != null) {
            ActionComplete(false);
            return;
        }
        // Range with int bounds excludes the maximum, so the index is 1 or 2.
        int randomIndex = UnityEngine.Random.Range(1, randomAnimCount + 1);
        string finalAnimName = animName + randomIndex;
        GlobalAction ga = dog.GetActionByName(finalAnimName);
        if (ga != null) {
            dog.PlayAction(dog.GetActionByName(finalAnimName));
        } else {
            ga = dog.GetActionByName(animName);
            if(ga != null) {
                dog.PlayAction(dog.GetActionByName(animName));
            } else {
                ActionComplete(false);
            }
        }
    }
    protected override void ActionCompleteReset() {
        manager.ParticlesManager.GetInstance().RemoveParticles(dog.happyParticles, false);
    }
}
