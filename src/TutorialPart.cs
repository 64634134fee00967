/*
 * Serializable settings for one tutorial step: mask position and scale, bee position with override
 * and flip flags, text, camera and mask targets, and an OnEnd event.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class TutorialPart {
        public Vector3 MaskPos;
        public Vector3 MaskScale1;
        public Vector3 BeePos;
        
        public TutorialText Text;
        
        public UnityEvent OnEnd;
        public Transform TargetCam;
        public Transform TargetMask;
        public bool UseMask2 ;
        public bool InHud ;
        public bool OverrideBeePos;
        public bool FlipBeeX;
    }
