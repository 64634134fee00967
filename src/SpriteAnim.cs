/*
 * Cycles through Sprites on this object's Image, or on its SpriteRenderer when there is no Image,
 * at FPS frames per second. FPS is read only once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;


    public class SpriteAnim : MonoBehaviour
    {
        [Range(1, 60)]
        public float FPS = 12;

        public Sprite[] Sprites;
        
        private Image _imageRenderer;
        private SpriteRenderer _spriteRenderer;
        private float _timePerFrame;
        private float _t;
        private bool _inUI;

        void Start()
        {
            _timePerFrame = 1f/FPS;
            _imageRenderer = GetComponent<Image>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _inUI = _imageRenderer != null;
        }

        void Update()
        {
            if (Sprites == null || Sprites.Length == 0)
            {
                return;
            }

            // The frame index comes from elapsed time and wraps around. At 12 FPS a frame lasts
            // about 0.083 s, so at t = 0.5 the index is 6, and with four sprites 6 % 4 shows
            // sprite 2.
            var spriteNum = (int)(_t / _timePerFrame) % Sprites.Length;

            if (_inUI)
            {
                _imageRenderer.sprite = Sprites[spriteNum];
            }
            else
            {
                _spriteRenderer.sprite = Sprites[spriteNum];   
            }
            
            _t += Time.deltaTime;
        }
    }
