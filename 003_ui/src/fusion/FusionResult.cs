/*
 * Hosts the fusion result scene. Awake reads fusionResultType from CardFusionDataPool, initializes
 * the matching exp or evolution controller and destroys the other. Back requests from the scene
 * manager are forwarded to the chosen controller. The scene makes sure a battle plugin manager
 * exists while it runs, releases it on destroy only if it was set up here, and registers CardInfo
 * as an added scene.
 */
using System;
using UnityEngine;
using fusion;

namespace fusion
{
    //=========================================================================
    /**
      @brief  FusionResult実体のUI更新コンポ
    */
    //=========================================================================
    public class FusionResultUIController : INSMonoBehaviour
    {
        /// <summary>
        /// Default result controller hooks: Initialize reports success and notifyBack does nothing.
        /// </summary>
        public virtual bool Initialize() { return true; }
        public virtual void notifyBack() { }
    }

    //###########################################################################
    //###########################################################################
    //////////////////////////////////////////////////////////////////////////////
    //
    // @brief 育成の結果画面実装クラス
    //
    //////////////////////////////////////////////////////////////////////////////
    //###########################################################################
    //###########################################################################
    public class FusionResult : SceneBaseBehaviour
    {
        [SerializeField] private ExpFusionResultUIController    expUIController = null;
        [SerializeField] private EvoFusionResultUIController    evoUIController = null;

        //--------------------------------------------------
        // FusionType別更新コンポ格納用
        //--------------------------------------------------
        private FusionResultUIController                        currentController = null;

        private bool                                            is_battleplugin_init = false;

        protected override void Awake()
        {
            // Sets this scene object as UICamera's fallthrough target before base setup runs.
            UICamera.fallThrough = gameObject;
            base.Awake();

            // The plugin manager is set up only when getInstance reports none.
            // is_battleplugin_init records that, so OnDestroy releases only a manager this scene
            // set up.
            if (TSingleton<battle.BattlePluginMgr>.getInstance == null)
            {
                TSingleton<battle.BattlePluginMgr>.Instance.initialize(BATTLE5_MODE.TEAMBATTLE);
                is_battleplugin_init = true;
            }

            // Only Exp and Evolution are handled; with any other value no controller is chosen and
            // both components remain.
            switch (ServiceLocator<CardFusionDataPool>.Instance.fusionResultType) {
            case FusionResultType.Exp:
                currentController = expUIController;
                currentController.Initialize();

                // The unused controller component is destroyed and its field nulled, leaving one
                // controller active.
                UnityEngine.Object.Destroy(evoUIController);
                evoUIController = null;
                break;
            case FusionResultType.Evolution:
                currentController = evoUIController;
                currentController.Initialize();

                UnityEngine.Object.Destroy(expUIController);
                expUIController = null;
                break;
            }
        }

        protected override void registAddScenes()
        {
            base.registAddScenes();
            
            m_addscene_list.Add(new AddScene("CardInfo", true));
        }

        protected override void OnDestroy()
        {
            if (is_battleplugin_init) 
            {
                if (TSingleton<battle.BattlePluginMgr>.getInstance != null)
                {
                    TSingleton<battle.BattlePluginMgr>.getInstance.release();
                }
                is_battleplugin_init = false;
            }

            base.OnDestroy();
        }
        public override void notifyBack()
        {
            currentController.notifyBack();
        }
    }
}
