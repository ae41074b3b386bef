/*
 * Derives the save state of a child business object from its parent's and its own bod.state.
 */
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Common.BusinessObjectUtil
{
    public static class StateManager
    {
        /// <summary>
        /// 子对象随父对象一起保存时应有的状态：父对象或子对象是新增的则新增，子对象已删除则删除，否则修改
        /// </summary>
        public static int GetFinalState(AbstractBusinessObject parent, AbstractBusinessObject child)
        {
            // New is checked first, so it wins over Delete: a parent in New with a child in Delete
            // gives New.
            if (parent.bod.state == BOState.New || child.bod.state == BOState.New)
            {
                return BOState.New;
            }
            if (child.bod.state == BOState.Delete)
            {
                return BOState.Delete;
            }
            return BOState.Update;
        }
    }
}
