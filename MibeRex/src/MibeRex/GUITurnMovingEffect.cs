/*
 * Moves an effect object across the GUI with a TweenPosition and runs a completion step when the
 * tween ends. One Init maps a game-world block onto the GUI camera and, when the tween ends,
 * either replaces that block with a random special block and destroys the effect, or only returns
 * the effect to the object pool. The other Init just moves between two transforms and then returns
 * to the pool. IsComplete turns true when either completion step runs.
 */
using UnityEngine;

namespace MibeRex
{
    public class GUITurnMovingEffect : MonoBehaviour
    {
        private Transform m_selfTransform;
        /// <summary>
        /// Caches transform on first access.
        /// </summary>
        public Transform SelfTransform
        {
            get
            {
                if (m_selfTransform == null)
                    m_selfTransform = transform;
                return m_selfTransform;
            }
        }

        BlockController m_targetBlock;
        public bool IsComplete { get { return m_isComplete; } }
        bool m_isComplete = false;

        TweenPosition m_tweenPosition;

        // 이펙트와 연결된 블록을 회수할 수 있도록 필요한 정보들을 Init
        public void Init(Transform startTransform, BlockController targetBlock, bool createSpecialBlock = true)
        {
            m_targetBlock = targetBlock;

            m_isComplete = false;

            if (m_tweenPosition == null)
                m_tweenPosition = GetComponent<TweenPosition>();

            // The target lives in the game camera's world and the effect lives in the GUI camera's
            // world, so both cameras are needed to convert positions.
            Camera gameCamera = XCSingleton<GameManager>.instance.GameCamera;
            Camera guiCamera = XCSingleton<GameGUIManager>.instance.GUICamera;

            // When startTransform is null the effect starts at the game GUI manager's game-over
            // number text.
            Vector3 startPosition = XCSingleton<GameGUIManager>.instance.m_gameOverNumberText.transform.position;
            if (startTransform != null)
                startPosition = startTransform.position;

            // Moves the start 0.1 closer in z; this z is kept for the target below.
            startPosition.z -= 0.1f;

            SelfTransform.position = startPosition;
            // Takes the local position after setting the world position, because TweenPosition
            // works in local coordinates.
            m_tweenPosition.from = SelfTransform.localPosition;

            // 도착 위치 설정
            var targetPosition = SelfTransform.parent.InverseTransformPoint(
                guiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(m_targetBlock.BlockAnimationTransform.position))
            );
            targetPosition.z = startPosition.z; // z 죄표는 무시하고 그대로 시작위치 유지
            m_tweenPosition.to = targetPosition;

            m_tweenPosition.PlayForward();

            // The finish callback decides whether the block is replaced or the effect only returns
            // to the pool.
            if (createSpecialBlock == true)
                m_tweenPosition.AddOnFinished(CompleteEffect);
            else
                m_tweenPosition.AddOnFinished(CompleteMovingEffect);
        }

        public void CompleteEffect()
        {
            // Resets the tween before the block is removed and the object destroyed.
            m_tweenPosition.ResetToBeginning();
            m_targetBlock.RemoveBlock(false);
            // Uses the cell of the block just removed, so the special block takes its place.
            XCSingleton<GameManager>.instance.CreateRandomSpecialBlock(m_targetBlock.CellIndex);
            m_isComplete = true;

            // Object 삭제
            GameObject.Destroy(gameObject);
        }

        /// <summary>
        /// Both positions are converted into the parent's local space, which TweenPosition expects.
        /// </summary>
        public void Init(Transform startTransform, Transform endTransform)
        {
            m_isComplete = false;

            if (m_tweenPosition == null)
                m_tweenPosition = GetComponent<TweenPosition>();

            m_tweenPosition.from = SelfTransform.parent.InverseTransformPoint(startTransform.position);
            m_tweenPosition.to = SelfTransform.parent.InverseTransformPoint(endTransform.position);

            m_tweenPosition.PlayForward();

            m_tweenPosition.AddOnFinished(CompleteMovingEffect);
        }

        public void CompleteMovingEffect()
        {
            m_tweenPosition.ResetToBeginning();
            m_isComplete = true;
            // Returned to the pool instead of being destroyed, so this object may be used again
            // and run Init another time.
            XCSingleton<XCObjectPool>.instance.Destroy(gameObject);
        }
    }
}
