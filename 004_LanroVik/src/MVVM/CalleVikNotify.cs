/*
 * Base class for view models that implements INotifyPropertyChanged. Subclasses raise
 * PropertyChanged by one name, by several names, or by a lambda such as () => Title, whose
 * property name is read from the expression tree. Every overload ends in the virtual string
 * overload, so overriding that overload intercepts every notification.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Reflection;
using LanroVik.Navigation;

namespace LanroVik.MVVM
{
    /// <summary>
    /// MVVM实现的基类，实现属性通知
    /// </summary>
    [DataContract]
    public abstract class CalleVikNotify : INotifyPropertyChanged
    {
        /// <summary>  
        /// 属性变化时触发的事件
        /// </summary>  
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>  
        /// 通知属性发生变化
        /// </summary>  
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void RaisePropertyChanged(params string[] propertyNames)
        {
            // Names are raised in array order, one event each; an empty array raises nothing.
            foreach (string propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var propertyName = ExtractPropertyName(propertyExpression);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Accepts only a lambda whose body directly reads an instance property that has a getter,
        /// even a non-public one. Fields, method calls, converted expressions, static properties
        /// and properties without a getter throw ArgumentException, and a null expression throws
        /// ArgumentNullException. Only the member name is returned, so () =&gt; other.Name yields
        /// "Name".
        /// </summary>
        protected string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("propertyExpression");
            }

            var property = memberExpression.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("propertyExpression");
            }

            var getMethod = property.GetGetMethod(true);

            if (getMethod == null)
            {
                throw new ArgumentException("propertyExpression");
            }

            if (getMethod.IsStatic)
            {
                throw new ArgumentException("propertyExpression");
            }

            return memberExpression.Member.Name;
        }
    }
}
