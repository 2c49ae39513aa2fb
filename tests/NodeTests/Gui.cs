using System;
using System.Threading;
using System.Windows.Forms;
using Fenrofen.Windows.NodeAdmin;

namespace NodeTests
{
	/// <summary>
	/// The admin program as its Main starts it: one MDI on a thread of its own, driven through its
	/// buttons and its screens' controls, found by name.
	/// </summary>
	public static class Gui
	{
		private static MDI m_mdi;

		public static MDI Mdi
		{
			get
			{
				if (m_mdi == null)
				{
					ManualResetEvent shown = new ManualResetEvent(false);
					MDI mdi = null;
					Thread ui = new Thread(() =>
					{
						mdi = new MDI();
						mdi.Shown += (s, e) => shown.Set();
						Application.Run(mdi);
					});
					ui.SetApartmentState(ApartmentState.STA);
					ui.IsBackground = true;
					ui.Start();
					shown.WaitOne(60000);
					m_mdi = mdi;
				}
				return m_mdi;
			}
		}

		public static void On(Action action)
		{
			Mdi.Invoke(action);
		}

		public static T Get<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// A screen's own field, for what is no control: a context menu, the record shown.
		/// </summary>
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>
		/// Double-clicks a control, as the mouse would, through its DoubleClick event.
		/// </summary>
		public static void DoubleClick(Control control)
		{
			typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Clicks one of the MDI's screen buttons and returns the screen it opened.
		/// </summary>
		public static T Open<T>(string button, Func<T> instance) where T : Form
		{
			T screen = null;
			On(() =>
			{
				Get<Button>(Mdi, button).PerformClick();
				screen = instance();
			});
			return screen;
		}

		/// <summary>
		/// Runs what opens a modal dialog, then presses the dialog's button of that text; returns the dialog's caption.
		/// </summary>
		public static string Answer(Action opensDialog, string buttonText)
		{
			return Answer(opensDialog, buttonText, null);
		}

		/// <summary>
		/// As Answer, with the dialog filled in before its button is pressed.
		/// </summary>
		public static string Answer(Action opensDialog, string buttonText, Action<Form> fill)
		{
			Mdi.BeginInvoke(opensDialog);
			for (int i = 0; i < 200; i++)
			{
				Thread.Sleep(100);
				string caption = null;
				Form dialog = null;
				On(() =>
				{
					foreach (Form form in Application.OpenForms)
					{
						if (!form.Modal || !form.Visible)
							continue;
						foreach (Control c in All(form))
							if (c is Button && c.Text == buttonText)
							{
								caption = form.Text;
								dialog = form;
								if (fill != null)
									fill(form);
								((Button)c).PerformClick();
								return;
							}
					}
				});
				if (caption != null)
				{
					// The caller's code after the dialog runs once the dialog's own loop has ended.
					Until(() => { bool open = false; On(() => open = dialog.Modal); return !open; });
					return caption;
				}
			}
			throw new TimeoutException("No dialog with a " + buttonText + " button.");
		}

		private static Control[] All(Control parent)
		{
			System.Collections.ArrayList all = new System.Collections.ArrayList();
			foreach (Control c in parent.Controls)
			{
				all.Add(c);
				all.AddRange(All(c));
			}
			return (Control[])all.ToArray(typeof(Control));
		}

		/// <summary>
		/// Waits, letting the screens work, until the condition holds.
		/// </summary>
		public static bool Until(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
				Thread.Sleep(200);
			return condition();
		}
	}
}
