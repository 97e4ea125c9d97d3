/*
 * Reports changes to one property of the object this behavior is attached to. It binds the Tag of
 * a TextBlock held only by the behavior to Path on the associated object, and uses itself as that
 * binding's converter. Each time the binding pushes a value, Convert raises PropertyValueChanged
 * with the previous and current values and passes the value through unchanged. Create attaches a
 * new instance to an object's behavior collection in one call.
 */
namespace LanroVik.Core
{
    using System.ComponentModel;
    using System.Windows.Interactivity;
    using System.Windows;
    using System.Windows.Data;
    using Microsoft.Phone.Controls;
    using System.Windows.Controls;

    /// <summary>
    /// TBPropertyValueChangedNotify 如果对象的某个属性的值发生改变的时候捕获这个事件
    /// </summary>
     public class TBPropertyValueChangedNotify : Behavior<DependencyObject>, IValueConverter
    {
         /// <summary>
         /// Serves only as a binding target; its Tag receives the watched value so that the
         /// converter runs.
         /// </summary>
         private TextBlock bindingTarget = new TextBlock();

        //监视属性 PropertyChanged
    	public static readonly DependencyProperty PathProperty = DependencyProperty.Register("Path", typeof(PropertyPath), typeof(TBPropertyValueChangedNotify), new PropertyMetadata(null, 
            (DependencyObject e,DependencyPropertyChangedEventArgs s)=>
            {
                // Any change to Path rebuilds the binding so the new path is watched; SetBinding
                // replaces the earlier binding on Tag.
                TBPropertyValueChangedNotify singer = e as TBPropertyValueChangedNotify;
                singer.SetBinding();
            }
            ));

        [TypeConverter(typeof(PropertyPathConverter))]
    	public PropertyPath Path
    	{
            get { return (PropertyPath)GetValue(PathProperty); }
    		set{ SetValue(PathProperty, value); }
    	}
        
        public static TBPropertyValueChangedNotify Create(string path, DependencyObject d)
        {
            TBPropertyValueChangedNotify notify = new TBPropertyValueChangedNotify();
            // Setting Path here runs SetBinding before the behavior is attached. Adding it to the
            // collection below attaches it, and OnAttached then binds again with AssociatedObject
            // as the source.
            notify.Path = new PropertyPath(path);
            BehaviorCollection behaviours = Interaction.GetBehaviors(d);
            behaviours.Add(notify);
            return notify;
        }


        protected override void OnAttached()
        {
            base.OnAttached();
            SetBinding();
        }

        /// <summary>
        /// 创建绑定路径
        /// </summary>
        private void SetBinding()
        {
            var binding = new System.Windows.Data.Binding()
            {
                Path = this.Path,
                Converter = this,
                Source = AssociatedObject
            };

            bindingTarget.SetBinding(FrameworkElement.TagProperty, binding);
        }

        /// <summary>
        /// 属性值改变事件
        /// </summary>
        public event PropertyValueChangedHandle PropertyValueChanged;

        /// <summary>
        /// Starts as null, so the first notification carries a null OldValue. It is updated only
        /// while PropertyValueChanged has subscribers, so values that arrive with no handler are
        /// not remembered.
        /// </summary>
        private object oldValue;

        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (PropertyValueChanged != null)
            {
                PropertyValueChanged(this.AssociatedObject, new PropertyValueChangedEventArgs(oldValue, value));
                oldValue = value;
            }
            // Returns the value unchanged so that Tag simply mirrors the watched property.
            return value;
        }


        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
        #endregion
        
    }


    /// <summary>
    /// Old and new values of the watched property; the constructor is internal, so only code in
    /// this assembly creates them.
    /// </summary>
    public  class PropertyValueChangedEventArgs : System.EventArgs
    {
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
        internal PropertyValueChangedEventArgs(object oldValue, object newValue)
        { 
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
