/*
 * Base for bindable view models: it raises PropertyChanged for subclasses and offers two shared
 * flags. Both setters notify even when the value is unchanged. Passing null as the name tells WPF
 * bindings that every property changed.
 */
using System.ComponentModel;

namespace JalbeFen.MVVM
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool isLoad;
        public bool IsLoad
        {
            get => isLoad;
            set
            {
                isLoad = value;
                OnPropertyChanged(nameof(IsLoad));
            }
        }


        private bool update;
        public bool Update
        {
            get => update;
            set
            {
                update = value;
                OnPropertyChanged(nameof(Update));
            }
        }
    }
}
