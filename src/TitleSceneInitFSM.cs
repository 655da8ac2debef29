/*
 * Loads the title scene's assets, then builds and starts the scene. OnStart only queues the
 * prefab, sprite sheet, text and sound loads and sets step to 0. OnUpdate does nothing while
 * ResourceManager reports loading, then runs _init for step 0 and _start for step 1 on a later
 * frame. _init builds the Title map and three routes. _start sets the title flags, starts the
 * characters walking, plays the title BGM, fades in and hands over to TitleSceneIdle.
 */
using System.Collections.Generic; 
using SolsaVex;
using BrateNor;
using UnityEngine;

// -----------------------------------------------------------------------------------------------
// TitleSceneInitFSM
// -----------------------------------------------------------------------------------------------
public class TitleSceneInitFSM : FSMState <Game.Scene.TitleScene>
{
    // Start is called at Step time only.
    public override void OnStart()
    {
        string[] prefabs = new string[] { 
            "Prefabs/Objects/Tile", 
            "Prefabs/Objects/RouteSprite", 
            "Prefabs/Objects/AreaSprite", 
            "Prefabs/Objects/Furniture", 
            "Prefabs/NGUI/WalkCounter", 
            "Prefabs/NGUI/DustCounter", 
            "Prefabs/Objects/Red/Red",
            "Prefabs/Objects/Blue/Blue",
            "Prefabs/Objects/Green/Green",
            "Prefabs/Objects/Trash",
            "Prefabs/Objects/TrashBox",
            "Prefabs/Objects/TrashBoxGreen/TrashBoxGreen",
            "Prefabs/Objects/TrashBoxRed/TrashBoxRed",
            "Prefabs/Objects/TitleBgRoom",
            "Prefabs/Objects/resetButton",
            "Prefabs/Objects/OverlapEffect",
            // 掃除演出
            "Prefabs/Objects/TileCleanEffect/TileCleanEffect",
            "Prefabs/Objects/TileCleanEffect/CleanStarEffect",
        };

        ResourceManager.Instance.LoadPrefabs(prefabs);

        string[] sheets = new string[] {
            "Sprites/Line",
            "Sprites/FloorWoodSheet",
            "Sprites/BgSheet",
            "Sprites/TrashBoxSheet",
            "Sprites/Furniture/FurnitureSheet",
            "Prefabs/Objects/Red/RedSheet",
            "Prefabs/Objects/Blue/BlueSheet",
            "Prefabs/Objects/Green/GreenSheet",
            "Sprites/Bg/Title_bg",
        };

        ResourceManager.Instance.LoadSpriteSheets(sheets);

        string[] texts = new string[] {
            "Jsons/Title",
        };
        
        ResourceManager.Instance.LoadTextAssets(texts);

        SoundWrapper.Instance.Init();
        SoundWrapper.Instance.SetBGMDirectory( "Sounds/BGM" );
        SoundWrapper.Instance.SetSEDirectory( "Sounds/SE" );
        var bgmList = new List<string>();
        bgmList.Add( "bgm01_title" );
        bgmList.Add( "bgm02_main" );
        SoundWrapper.Instance.LoadBGMList( bgmList );

        string[] seStrings = new string[] {
            "se01_2", 
            "se02_2",
            "se05_1",
            "se06_2",
            "se07_2",
            "se08_1",
            "se09_1",
            "se10_1",
            "se11_1",
            "se12_3",
            "se14_2",
            "se15_1",
            "se16_1",
            "se18_1",
        };
        var seList = new List<string>( seStrings );
        // Adds indices 0 to 30 for both families, 62 names in all, formatted with two digits such
        // as se03_05. These cover the se03 and se04 clips that route drawing plays by route
        // length.
        for (int i = 0; i < 31; i++) {
            seList.Add( string.Format( "se03_{0:D2}", i ) );
            seList.Add( string.Format( "se04_{0:D2}", i ) );
        }
        SoundWrapper.Instance.LoadSEList( seList );

        entity.step = 0;
    }

    public override void OnClick(string click_object)
    {
        Debug.Log( "OnClick" );
    }

    // Update is called once per frame
    public override void OnUpdate()
    {
        Debug.Log( "OnUpdate:" + ResourceManager.Instance.IsLoading() );
        if (ResourceManager.Instance.IsLoading()) return;

        switch (entity.step) {
            // Each step runs on a frame with no loading in progress and then advances step. So
            // _start runs no earlier than the frame after _init, and it also waits for any loading
            // that is under way by then.
            case 0: _init(); break;
            case 1: _start(); break;
        }
    }

    private void _init()
    {
        TileManager.Instance.CreateMapFromTmx("Title");
        TileEffectManager.Instance.Init(3);
        for (int i = 0; i < 3; ++i)
            Game.Scene.TitleScene.CreateRoute(i);

        entity.step = 1;
    }

    private void _start()
    {
        foreach (TrashBoxBehaviour t in ObjectManager.Instance.TrashBoxes) {
            t.isTitle = true;
        }
        foreach (TrashBehaviour t in ObjectManager.Instance.trashes) {
            t.isTitle = true;
        }

        // Each character gets its route hidden, a trace update at 0 and a white tint, is marked
        // isTutorial, and is switched to the chara_title_walk state.
        foreach (CharaBehaviour c in ObjectManager.Instance.charas) {
            c.SetActiveRoute( false );
            c.UpdateTrace(0);
            c.SetColor(Color.white);

            c.isTutorial = true;

            SingletonBehaviour<FSMManager>.Instance.ChangeState(c, "chara_title_walk");
        }

        SoundWrapper.Instance.PlayBGM( "bgm01_title", true );
        SceneManager.Instance.FadeIn( 0.5f, "ColorFadeTransition" );

        entity.UpdateCamera();
        // TitleSceneIdle goes on calling UpdateCamera every frame after this switch.
        entity.FSM.ChangeState( "TitleSceneIdle" );
    }

    // Destroy is called at Step destroy only.
    public override void OnDestroy()
    {
    }
}
