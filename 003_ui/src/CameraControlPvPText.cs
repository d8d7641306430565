/*
 * A camera control that, after the base update and while no move point is set, keeps the main
 * camera looking at the PvPTest camera-target sphere, and that moves that sphere to each newly set
 * camera point's target position.
 */
using UnityEngine;

public class CameraControlPvPText : CameraControlBase
{
    public bool mp_target_dir { get; set; }

    public override void initialize(string name)
    {
        base.initialize(name);

        this.mp_target_dir = true;
    }

    //更新処理
    public override void update(
          float elapsed_time
        , float real_elapsed_time
    )
    {
        base.update(elapsed_time, real_elapsed_time);

        if (this.m_move_point == null)
        {
            if(this.mp_target_dir && PvPTest.Instance != null)
            {
                TSingleton<CameraMgr>.getInstance.mp_main_camera.lookAtTargetPos(PvPTest.Instance.mp_camera_target.transform.position);
            }
        }
    }

    //視点情報設定
    public override void setCameraPoint(CameraControlBase.Point point)
    {
        base.setCameraPoint(point);

        if (PvPTest.Instance != null)
        {
            //カメラターゲットの位置の移動
            PvPTest.Instance.mp_camera_target.transform.position = point.target_position;
        }
    }
}
