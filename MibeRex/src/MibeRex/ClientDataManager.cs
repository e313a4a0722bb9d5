/*
 * Indexes block animation rows from a generated data table and turns rows into sprite lists. Each
 * row is keyed by a string that joins the block data name, the hashed animation state name and the
 * HP state. OnAwake builds the index once, and GetBlockAnimationData looks rows up using an
 * already hashed state. InitBlockAnimations fills a caller's dictionary with sprites for one block
 * under the key that GetBlockAnimationHash builds. Both methods must join the parts the same way
 * for lookups to match.
 */
using System.Collections.Generic;
using UnityEngine;
using Google2u;

namespace MibeRex
{
    public class ClientDataManager : XCSingleton<ClientDataManager>
    {
        private static bool t_isInitialized = false;

        //블럭 애니매이션 정보.
        Dictionary<string, BlockAnimationDataRow> m_blockAnimationData = new Dictionary<string, BlockAnimationDataRow>();

        public override void OnAwake()
        {
            LoadClientDatas();
        }

        /// <summary>
        /// 데이터 로드
        /// </summary>
        void LoadClientDatas()
        {
            //블럭 애니매이션 정보
            m_blockAnimationData.Clear();

            for (int i = 0; i < BlockAnimationData.Instance.Rows.Count; i++)
            {
                // Example: block data "Rock", a state whose hash is 12345 and HP state 2 give the
                // key "Rock123452". The parts are joined without a separator, so different rows
                // can produce the same key, and Dictionary.Add throws on such a duplicate.
                var key = string.Concat(
                    BlockAnimationData.Instance.Rows[i]._BlockData,
                    Animator.StringToHash(BlockAnimationData.Instance.Rows[i]._AnimationStateName),
                    BlockAnimationData.Instance.Rows[i]._BlockHPState);
                m_blockAnimationData.Add(key, BlockAnimationData.Instance.Rows[i]);
            }
        }

        /// <summary>
        /// 블럭 애니매이션 정보 가져오기
        /// </summary>
        /// <param name="blockDataName"></param>
        /// <param name="stateHashName"></param>
        /// <param name="hpState"></param>
        /// <returns></returns>
        public BlockAnimationDataRow GetBlockAnimationData(string blockDataName, int stateHashName, int hpState)
        {
            var key = string.Concat(blockDataName, stateHashName, hpState);
            BlockAnimationDataRow result = null;

            // Returns null when no row matches, for example for an unknown block name or an HP
            // state that the table does not contain.
            if (m_blockAnimationData.TryGetValue(key, out result) == true)
            {
                return result;
            }
            return null;
        }
        
        /// <summary>
        /// 블럭의 애니매이션 hash 값.
        /// </summary>
        /// <param name="blockDataName"></param>
        /// <param name="animationStateName"></param>
        /// <param name="blockHpState"></param>                
        /// <returns></returns>
        public string GetBlockAnimationHash(string blockDataName, string animationStateName, int blockHpState)
        {
            return GetBlockAnimationHash(blockDataName, Animator.StringToHash(animationStateName), blockHpState);
        }

        /// <summary>
        /// 블럭의 애니매이션 hash 값.
        /// </summary>
        /// <param name="blockDataName"></param>
        /// <param name="animationStateHash"></param>
        /// <param name="blockHpState"></param>        
        /// <returns></returns>
        public string GetBlockAnimationHash(string blockDataName, int animationStateHash, int blockHpState)
        {
            return string.Concat(blockDataName, animationStateHash, blockHpState);
        }

        /// <summary>
        /// 블록의 애니매이션 초기화
        /// </summary>
        /// <param name="blockDataName"></param>                
        /// <param name="result"></param>        
        public void InitBlockAnimations(string blockDataName, Dictionary<string, SpriteAnimationInfo> result)
        {
            // The caller's dictionary is emptied first, so entries from a block loaded earlier do
            // not remain mixed in.
            result.Clear();                                
            
            var animationInfoLis = BlockAnimationData.Instance.Rows;
            for (int i = 0; i < animationInfoLis.Count; i++)
            {
                if(animationInfoLis[i]._BlockData.Equals(blockDataName) == true)
                {
                    var blockHash = GetBlockAnimationHash(
                            animationInfoLis[i]._BlockData,
                            animationInfoLis[i]._AnimationStateName,
                            animationInfoLis[i]._BlockHPState);

                    var spriteAnimationInfo = new SpriteAnimationInfo();
                    for (int j=0; j<animationInfoLis[i]._SpriteNames.Count; j++)
                    {
                        // Sprites are looked up by name through SpriteManager in the table's
                        // order, and that order becomes the frame order of the animation.
                        var sprite = XCSingleton<SpriteManager>.instance.GetBlockSprite(animationInfoLis[i]._SpriteNames[j]);
                        spriteAnimationInfo.sprites.Add(sprite);
                    }

                    //블락 스프라이트 캐싱
                    result.Add(blockHash, spriteAnimationInfo);
                }                                
            }
        }
    }
}
