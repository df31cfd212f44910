/*
 * View that can hand out its ABattleController.
 */
using battle;

namespace scene {
	public interface IBattleView {
		ABattleController GetBattle();
	}
}
