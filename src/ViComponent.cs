using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dratalin.Trend
{
	// All of our child components derive from ViComponent so that they can notify the control
	// holding them when their values change.
	public class ViComponent
	{
		private Control m_controlRef;

		public ViComponent() {}

		
		// The ControlRef must be set when the component is instantiated by the control
		[Browsable(false)]
		public Control ControlRef{get {return m_controlRef;} set {m_controlRef = value;}}

		// When a property or value changes, call this so the control holding us will
		// know that it will have to repaint itself.
		public void NotifyControl()
		{
			// The control is found by reflection. Only a control with a public SubComponentChanged
			// method is notified, and it receives this component's runtime type.
			if (m_controlRef != null)
			{
				Type type = m_controlRef.GetType();
				MethodInfo method = type.GetMethod("SubComponentChanged");
				if (method != null)
				{
					object[] oData = new object[]{GetType()};
					method.Invoke(m_controlRef, oData);
				}
			}
		}
	}

}
