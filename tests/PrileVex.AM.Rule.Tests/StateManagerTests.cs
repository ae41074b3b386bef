/*
 * Checks StateManager.GetFinalState on bare business objects that differ only in their state,
 * covering how a child's state combines with its parent's when both are saved together.
 */
using PrileVex.AM.Common.BusinessObjectUtil;
using PrileVex.RIA.Base.BO;
using Xunit;

namespace PrileVex.AM.Rule.Tests
{
    public class StateManagerTests
    {
        /// <summary>
        /// An empty subclass gives a concrete object that carries nothing but its bod.state.
        /// </summary>
        private class Node : AbstractBusinessObject
        {
        }

        private static Node WithState(int state)
        {
            Node node = new Node();
            node.bod.state = state;
            return node;
        }

        /// <summary>
        /// Under a New parent an unchanged child becomes New; under an Update parent the child
        /// keeps its own state, whether New, Unchanged or Delete.
        /// </summary>
        [Theory]
        [InlineData(BOState.New, BOState.Unchanged, BOState.New)]
        [InlineData(BOState.Update, BOState.New, BOState.New)]
        [InlineData(BOState.Update, BOState.Unchanged, BOState.Update)]
        [InlineData(BOState.Update, BOState.Delete, BOState.Delete)]
        public void ChildTakesTheStateItIsSavedWithItsParent(int parentState, int childState, int finalState)
        {
            Assert.Equal(finalState, StateManager.GetFinalState(WithState(parentState), WithState(childState)));
        }
    }
}
