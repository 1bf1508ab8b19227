using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Athena2.Tests
{
	/// <summary>
	/// Drives modal dialogs from inside their own message loop: each step waits until a visible
	/// form that it matches is open, then acts on it.
	/// </summary>
	public class Ui : IDisposable
	{
		readonly Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> m_Steps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
		readonly Timer m_Timer = new Timer();
		public List<string> Messages = new List<string>();

		public Ui()
		{
			m_Timer.Interval = 50;
			m_Timer.Tick += Tick;
			m_Timer.Start();
		}

		/// <summary>Acts on the next form of type T once it is ready, if ready is given.</summary>
		public Ui On<T>(Action<T> act, Func<T, bool> ready = null) where T : Form
		{
			lock (m_Steps) m_Steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(
				f => f is T && (typeof(T) != typeof(Form) || f.GetType().Name == "DialogForm") && (ready == null || ready((T)f)),
				f => act((T)f)));
			return this;
		}

		/// <summary>Answers the next message box with the button of that text, keeping its text.</summary>
		public Ui Answer(string button)
		{
			lock (m_Steps) m_Steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(
				f => f.GetType().FullName.Contains("MessageBox"),
				f => { Messages.Add(MessageText(f)); Click(f, button); }));
			return this;
		}

		public bool Done { get { return m_Steps.Count == 0; } }

		void Tick(object sender, EventArgs e)
		{
			KeyValuePair<Func<Form, bool>, Action<Form>> step;
			lock (m_Steps)
			{
				if (m_Steps.Count == 0) return;
				step = m_Steps.Peek();
			}
			for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
			{
				Form f = Application.OpenForms[i];
				if (f.Visible && step.Key(f))
				{
					lock (m_Steps) m_Steps.Dequeue();
					// Run after this tick returns, so a dialog that the step opens does not block
					// the timer.
					f.BeginInvoke(new Action(() => step.Value(f)));
					return;
				}
			}
		}

		public void Dispose()
		{
			m_Timer.Stop();
			m_Timer.Dispose();
		}

		public static T Get<T>(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (fi != null) return (T)fi.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		public static void Set(object o, string name, object value)
		{
			o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
		}

		public static void Call(object o, string name, params object[] args)
		{
			o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
		}

		public static void Click(Control c, string text)
		{
			Button b = Find<Button>(c, x => x.Text.Replace("&", "") == text);
			if (b == null) throw new InvalidOperationException("no button " + text + " in " + c.Text);
			b.PerformClick();
		}

		public static T Find<T>(Control c, Func<T, bool> match) where T : Control
		{
			foreach (Control child in c.Controls)
			{
				T t = child as T;
				if (t != null && match(t)) return t;
				T found = Find<T>(child, match);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>The caption and text of a message box, which Mono keeps in fields of its form.</summary>
		static string MessageText(Form f)
		{
			string s = f.Text;
			foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				if (fi.FieldType == typeof(string)) s += "|" + fi.GetValue(f);
			return s;
		}

		public static string AllText(Control c)
		{
			string s = c.Text;
			foreach (Control child in c.Controls) s += "|" + AllText(child);
			return s;
		}

		public static string TempDir()
		{
			string d = Path.Combine(Path.GetTempPath(), "athena2-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(d);
			return d;
		}
	}
}
