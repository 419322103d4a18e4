/*
 * Animates a chain of arrow sprites. All start transparent in the given colour, then Update makes
 * one more sprite opaque every 0.25 s, wrapping its index back to the first. Only StartAnimation
 * hides them again, so after one pass they all stay lit.
 */
using UnityEngine;

namespace CattleCatcher
{
    public class MoveArrow : MonoBehaviour
    {
        public ArrowSprite[] _sprites;
        public Color _arrowColor;

        private int _targetSpriteIndex = 0;
        private float _nextStepTimer = 0;

        const float NEXT_STEP_DURATION = 0.25f;

        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
            for (int i = 0; i < _sprites.Length; i++)
            {
                _sprites[i]._color = _arrowColor;
                _sprites[i].SetAlpha(0.0f);
            }

            StartAnimation();
        }

        // Update is called once per frame
        void Update()
        {
            _nextStepTimer -= Time.deltaTime;

            if (_nextStepTimer < 0)
            {
                // A zero timer lights the first sprite on the first frame after StartAnimation.
                _sprites[_targetSpriteIndex].SetAlpha(1.0f);

                _targetSpriteIndex++;
                if (_targetSpriteIndex >= _sprites.Length)
                {
                    _targetSpriteIndex = 0;
                }

                // Adding rather than assigning carries the overshoot into the next step, so the
                // pace holds when frame times vary.
                _nextStepTimer += NEXT_STEP_DURATION;
            }
        }

        public void StartAnimation()
        {
            for (int i = 0; i < _sprites.Length; i++)
            {
                _sprites[i].SetAlpha(0.0f);
            }
            _targetSpriteIndex = 0;
            _nextStepTimer = 0;
        }
    }
}
