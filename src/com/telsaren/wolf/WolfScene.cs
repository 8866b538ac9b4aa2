/*
 * Runs the wolf game's lifetime. Init builds the relation manager from the attached RelationLink,
 * and StartScene clears the shared UI, activates the object and creates a WolfGame with that
 * manager. Update ticks the game, and EndScene disposes it, clears the shared UI and deactivates.
 * Init must run before StartScene.
 */
using UnityEngine;
using com.telsaren.wolf.gameui;


namespace com.telsaren.wolf
{
    public class   WolfScene: MonoBehaviour
    {
        WolfRelationManager relation_manager;
        WolfGame game;
        void Awake()
        {
            
        }

        void Update()
        {
            if (game != null)
                game.Update(Time.deltaTime);
        }
        /// <summary>
        /// With no running game it only clears the shared UI and deactivates the object.
        /// </summary>
        internal void EndScene()
        {
            if (game != null)
            {
                game.Dispose();
                game = null;
            }
            com.brabenor.tool.DataManager.Get<com.telsaren.wolf.shareui.ShareRelationManager>("share_ui").Clear();
            gameObject.SetActive(false);
        }

        internal void StartScene()
        {
            com.brabenor.tool.DataManager.Get<com.telsaren.wolf.shareui.ShareRelationManager>("share_ui").Clear();
            gameObject.SetActive(true);
            game = new WolfGame(relation_manager);
        }

        internal void Init()
        {
            relation_manager = new WolfRelationManager(GetComponent<com.priroria.relation.RelationLink>());
        }

    
    }
}
