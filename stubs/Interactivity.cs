/*
 * Replaces Blend's interactivity and interactions assemblies, which NuGet does not serve here:
 * Interaction.Triggers, EventTrigger and LaunchUriOrFileAction, mapped to the XAML namespaces that
 * the program's views use for the prefixes i: and ei:.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Reflection;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Core")]

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>The triggers of one element; each trigger added listens to that element's event.</summary>
    public class TriggerCollection : Collection<EventTrigger>
    {
        private readonly DependencyObject _owner;

        internal TriggerCollection(DependencyObject owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, EventTrigger item)
        {
            base.InsertItem(index, item);
            var eventInfo = _owner.GetType().GetEvent(item.EventName);
            eventInfo.AddEventHandler(_owner, Delegate.CreateDelegate(eventInfo.EventHandlerType, item,
                typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.NonPublic)));
        }
    }

    /// <summary>Runs its actions each time the named event of its element fires.</summary>
    [ContentProperty("Actions")]
    public class EventTrigger
    {
        private readonly Collection<TriggerAction> _actions = new Collection<TriggerAction>();

        public string EventName { get; set; }

        public Collection<TriggerAction> Actions { get { return _actions; } }

        private void OnEvent(object sender, EventArgs args)
        {
            foreach (var action in _actions)
                action.Invoke();
        }
    }

    public abstract class TriggerAction : DependencyObject
    {
        protected internal abstract void Invoke();
    }
}

namespace Microsoft.Expression.Interactivity.Core
{
    /// <summary>Opens Path with the shell; does nothing while Path is empty.</summary>
    public class LaunchUriOrFileAction : System.Windows.Interactivity.TriggerAction
    {
        public string Path { get; set; }

        protected internal override void Invoke()
        {
            if (!string.IsNullOrEmpty(Path))
                Process.Start(Path);
        }
    }
}
