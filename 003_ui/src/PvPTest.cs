/*
 * Builds a PvP placement test scene: on Start it sets up the PvP camera control, creates eight
 * empty member objects, each with a small sphere child and a PvPTextCharacterSphere component,
 * plus a camera-target sphere, then loads the "default" placement data. When loading ends, whether
 * or not it succeeded, mp_initialized becomes true, which the member components check before
 * moving models onto their spheres. The camera control reads mp_camera_target on each update and
 * moves it in setCameraPoint.
 */
using battle;
using System;
using UnityEngine;

public class PvPTest : TSceneBaseBehaviourSingleton<PvPTest>
{
    private readonly float SPHERE_SCALE = 0.3f;

    public bool mp_initialized { get; private set; }
    public GameObject mp_camera_target { get; private set; }
    /// <summary>
    /// Indexed by (int)BATTLE5_MEMBER_TYPE; the Start loops fill PLAYER1 to PLAYER1+3 and OPPONENT1
    /// to OPPONENT1+3, and any other slots stay null.
    /// </summary>
    private PvPTextCharacterSphere[] m_chara_sphere = new PvPTextCharacterSphere[(int)BATTLE5_MEMBER_TYPE.MAX_PARTY];

    protected override void registAddScenes() { }

    protected override void Start()
    {
        base.Start();

        TSingleton<CameraMgr>.Instance.initialize();

        //カメラ設定
        TSingleton<CameraMgr>.getInstance.addCameraControl("PvPCamera", new CameraControlPvPText());

        TSingleton<CameraMgr>.getInstance.setCameraControl("PvPCamera");

        //1〜4人目
        for (int i = 0; i < 4; i++)
        {
            BATTLE5_MEMBER_TYPE mt = BATTLE5_MEMBER_TYPE.PLAYER1 + i;

            GameObject chara_go = new GameObject(mt.ToString());
            chara_go.transform.parent = this.gameObject.transform;
            GameObject sphere = createSphere("Sphere");
            sphere.transform.parent = chara_go.transform;

            PvPTextCharacterSphere cs = chara_go.AddComponent<PvPTextCharacterSphere>();
            if (cs != null)
            {
                cs.member_type = mt;

                m_chara_sphere[(int)mt] = cs;
            }
        }

        //5〜8人目
        for (int i = 0; i < 4; i++)
        {
            BATTLE5_MEMBER_TYPE mt = BATTLE5_MEMBER_TYPE.OPPONENT1 + i;

            GameObject chara_go = new GameObject(mt.ToString());
            chara_go.transform.parent = this.gameObject.transform;
            GameObject sphere = createSphere("Sphere");
            sphere.transform.parent = chara_go.transform;

            PvPTextCharacterSphere cs = chara_go.AddComponent<PvPTextCharacterSphere>();
            if (cs != null)
            {
                //敵情報初期化
                cs.member_type = mt;

                m_chara_sphere[(int)mt] = cs;
            }
        }

        mp_camera_target = createSphere("CameraTarget");
        mp_camera_target.transform.parent = this.gameObject.transform;

        // mp_initialized is set only in the callback, so member components stay idle until the
        // placement load reports back.
        this.loadDefaultPlacement(() =>
        {
            this.mp_initialized = true;
        });
    }

    public PvPTextCharacterSphere getMemberSphere(BATTLE5_MEMBER_TYPE member_type)
    {
        return m_chara_sphere[(int)member_type];
    }

    public void moveMemberSphere(PvPModelMgr.PlacementData placement_data)
    {
        // A null placement leaves the spheres where they are; otherwise data[i] must have an entry
        // for every non-null slot i below MAX_PARTY.
        if (placement_data == null) return;

        for (int i = 0; i < (int)BATTLE5_MEMBER_TYPE.MAX_PARTY; i++)
        {
            if (m_chara_sphere[i] != null)
            {
                Transform trans = m_chara_sphere[i].gameObject.transform;
                trans.position = placement_data.data[i].position;
                trans.rotation = placement_data.data[i].rotation;
            }
        }
    }

    private GameObject createSphere(string name)
    {
        GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        // Shrinks the primitive's default local scale to 0.3 of its size on each axis.
        sphere.transform.localScale *= SPHERE_SCALE;
        sphere.transform.parent = this.gameObject.transform;
        sphere.name = name;
        return sphere;
    }

    private void loadDefaultPlacement(Action end_callback)
    {
        TSingleton<PvPModelMgr>.Instance.loadPlacementData("default", (bool res) =>
        {
            // On a failed load the callback still runs, so initialization completes with the
            // spheres left at their starting positions.
            if (!res)
            {
                end_callback();
                return;
            }

            this.moveMemberSphere(TSingleton<PvPModelMgr>.Instance.getPlacementData("default"));

            end_callback();
        });
    }
}
