/*
 * Enemy icon that sets itself up at size 50 in Awake.
 */
namespace ui.common {
public class EnemyIcon50_00 : EnemyImage {
	private void Awake() {
		initialize(50);
	}
}

}
