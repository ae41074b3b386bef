// Stand-in for the portal's MVC base types (the PrileVex portal host can't be had).
namespace PrileVex.Portal.Common.UnityModel.Control
{
    /// <summary>
    /// Called when a controller or dialog operation has finished; the argument is its result, if any.
    /// </summary>
    public delegate void OnComplete(object result);

    public interface IControlBase
    {
        void LoadBusinessObject(OnComplete onComplete);

        void SaveBusinessObject();
    }

    public abstract class ControlBase : IControlBase
    {
        public virtual void LoadBusinessObject(OnComplete onComplete)
        {
        }

        public virtual void SaveBusinessObject()
        {
        }
    }
}

namespace PrileVex.Portal.Common.UnityModel.View
{
    public interface IViewBase
    {
        string Name { get; set; }

        void Refresh();

        void SizeChange();
    }
}

namespace PrileVex.Portal.Common.UnityModel.ViewModel
{
    public interface IViewModelBase
    {
    }

    public abstract class ViewModelBase : IViewModelBase
    {
    }
}
