/*
 * Loads game assets through Unity's Resources folder, building each load path from the static
 * prefix resourcePath plus a subfolder, and serves them from a singleton. Block data loaded by
 * name is cached in a dictionary. Default and special block data, tag images and the score icon
 * come from serialized fields. Init stores the current stage so that random block picks follow its
 * respawn list. Awake hands the path prefix to XCObjectPool.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
    public class ResourceManager : XCSingleton<ResourceManager> {
        public static string resourcePath = "MibeRex/";
        public GameObject m_hexgridPref;
        public Sprite scoreIconImage;
        
        public static string stageDataPath = "StageData/";
        public static string blockDataPath = "BlockData/";
        public static string block2DModelPath = "Block2DModel/";

        public BlockData[]					m_defaultBlockData;

        StageData							m_stageData;
        Dictionary<string, BlockData>		m_blockDatas					= new Dictionary<string, BlockData>(); 

        public List<SpecialBlockData>		m_specialBlockData				= new List<SpecialBlockData>();

        public List<TagImageInfo>			m_tagImageInfo					= new List<TagImageInfo>();

        public string blockSpritePath							= "Assets/Project Assets/Sprites/";

        #region public functions
        public Sprite GetClearConditionBlockSprite(GameClearCondition gameClearCondition) {
            Sprite result = null;
            string blockName = gameClearCondition.BlockName;
            // Switch conditions ignore BlockName and use the block data named "Switch" in the
            // final branch.
            if( gameClearCondition.Type == GAME_CLEAR_CONDITION.ONOFF_REQUIRED ) blockName = "Switch";

            if( gameClearCondition.Type == GAME_CLEAR_CONDITION.TAG_REQUIRED ) {
                result = ResourceManager.instance.GetTagImage( gameClearCondition.BlockName );
            }
            else if( gameClearCondition.Type == GAME_CLEAR_CONDITION.SCORE_REQUIRED ) {
                result = ResourceManager.instance.scoreIconImage;
            }
            else {
                var blockData = ResourceManager.instance.GetBlockData( blockName );
                if( blockData != null) {
                // A block that reports a tag when destroyed is shown by that tag's image;
                // otherwise it is shown by the sprite for its HP value.
                if( string.IsNullOrEmpty( blockData.GameConditionTagWhenDestroyed ) ) {
	                result = blockData.GetSprite( blockData.HP );
                }
                else {
                    result = ResourceManager.instance.GetTagImage(blockData.GameConditionTagWhenDestroyed);
                    }
                }
            }
            return result;
        }

		public StageData GetStageData( string stageDataName ) {
            var textAsset = Resources.Load<TextAsset>(resourcePath + stageDataPath + stageDataName);
            // A missing asset gives null rather than an empty stage; for example "Stage01" is
            // loaded from MibeRex/StageData/Stage01.
            if( textAsset == null ) return null;

            return new StageData( JsonManager.ReadJsonString(textAsset.text) );
        }
        
        public BlockData GetBlockData( string blockDataName ) {
            BlockData result = null;
            if( m_blockDatas.TryGetValue( blockDataName, out result ) )
                return result;

            result = Resources.Load<BlockData>( resourcePath + blockDataPath + blockDataName );
            // The result is cached even when the load found nothing, so a missing name is not
            // loaded again.
            m_blockDatas.Add(blockDataName, result);
            
            return result;
        }
        
        public GameObject GetHexGrid() {
            var hexgrid						= GameObject.Instantiate( m_hexgridPref ) as GameObject;
            return hexgrid;
        }
        
        public Sprite GetDefaultBlockSprite( BLOCK_TYPE blockType, int hp ) {
            var blockData					= GetDefaultBlockData( blockType );
            if( blockData == null )			return null;
            return blockData.GetSprite(hp);
        }
        
        public BlockData GetDefaultBlockData( BLOCK_TYPE blockType ) {
            // The enum value is the array index, and values outside the array give null instead of
            // throwing.
            if( ((int)blockType < 0) || ((int)blockType >= m_defaultBlockData.Length) ) return null;
            return m_defaultBlockData[(int)blockType];
        }
        
        public void Init( StageData stageData ) {
            // Only GetRandomDefaultBlockData reads this stage, and passing null returns it to the
            // uniform pick.
            m_stageData						= stageData;
        }

        public BlockData GetRandomDefaultBlockData() {
            if( m_stageData == null ) {
                // Without a stage, this picks uniformly from 0 to BLOCK_TYPE_MAX - 1, because the
                // integer Random.Range excludes its upper bound. m_defaultBlockData needs at least
                // BLOCK_TYPE_MAX entries.
                var randomNumber            = Random.Range( 0, (int)BLOCK_TYPE.BLOCK_TYPE_MAX );
                return m_defaultBlockData[randomNumber];
            }

            // An empty respawn list is filled with every default block's type, which changes the
            // stage data so later calls reuse it.
            if( m_stageData.RespawnBlockTypes.Count == 0 ) {
                for( int i = 0; i < m_defaultBlockData.Length ; ++i)
                    m_stageData.RespawnBlockTypes.Add( m_defaultBlockData[i].BlockType );
            }

            // The picked type is used as the array index. With RespawnBlockTypes holding types 2
            // and 5, Random.Range(0, 2) gives 0 or 1, returning m_defaultBlockData[2] or [5].
            return m_defaultBlockData[(int)m_stageData.RespawnBlockTypes[Random.Range(0, m_stageData.RespawnBlockTypes.Count)]];
        }

        public BlockData GetSpecialBlockData( BLOCK_TYPE blockType, SPECIAL_BLOCK_TYPE specialBlockType ) {
            // Indexed first by special type, then by block type, with no bounds check.
            return m_specialBlockData[(int)specialBlockType].blockData[(int)blockType];
        }

        public Sprite GetTagImage( string tagName ) {
            // The first entry with a matching tag wins; no match gives -1 and so null.
            int index = m_tagImageInfo.FindIndex(x=> x.tag == tagName );
            if( index>=0 && index < m_tagImageInfo.Count ) {
	            return m_tagImageInfo[index].sprite;
            }
            return null;
        }

        public Texture GetFieldIconTexture( string name ) {
            return Resources.Load<Texture>( resourcePath + "FieldIcon/" + name );
        }
        public Texture GetBoosterIconTexture( string name , bool isActive = true ) {
            // Inactive icons load the asset with "_disabled" appended to the name.
            if( !isActive ) name += "_disabled";
            return Resources.Load<Texture>( resourcePath + "BoosterIcon/" + name );
        }
        public Sprite GetBoosterIconSprite(string name, bool isActive = true) {
            if(!isActive) name += "_disabled";
            return Resources.Load<Sprite>(resourcePath + "BoosterIcon/" + name);
        }
        public Texture GetShopIconTexture( string name ) {
            return Resources.Load<Texture>( resourcePath + "ShopIcon/" + name );
        }

        public Texture GetBossIconTexture( Google2u.ClientBossDataRow row, bool isDead = false ) {
            // Dead bosses load the portrait name with "_dead" appended.
            return Resources.Load<Texture>( resourcePath + "BossIcon/" + row._BossPortraitImageName + (isDead?"_dead":string.Empty) );
        }
        
        public Sprite GetBossIconSprite(  Google2u.ClientBossDataRow row, bool isDead = false ) {
            return Resources.Load<Sprite>(resourcePath + "BossIcon/" + row._BossPortraitImageName + (isDead?"_dead":string.Empty));
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();
            // Gives XCObjectPool the same path prefix once the singleton is set up.
            SetResourcePath();
        }

        public void SetResourcePath()
        {
            XCObjectPool.resourcePath = resourcePath;
        }
    }
}
