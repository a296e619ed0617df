/*
 * Shows a borderless form filled by a single progress bar, whose value and caption other threads
 * can read and set. Value1 and Text marshal to the UI thread through Invoke, and Value1 raises
 * Complete when it is set exactly to Maximum.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixsavo.Controls;

namespace LawSearchSystem.Core
{
	public class ProgressForm : Form
	{
		/// <summary>
		/// This is a private backing field; the Complete accessors only forward add and remove to
		/// it.
		/// </summary>
		event ProgressCompeleteHandler complete;
		public event ProgressCompeleteHandler Complete
		{
			remove { complete -= value; }
			add { complete += value; }
		}
		private delegate void SetValueHandler(float value);
		private delegate void SetTextHandler(string value);
		private delegate float GetValueHandler();
		private delegate string GetTextHandler();
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ProgressBarEx progressBarEx1;
		public ProgressForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
		public float Value1
		{
			set
			{
				SetValue(value);
				// The comparison is an exact float match. With Maximum 100, setting 99.9 does not
				// fire, setting 100 fires, and setting 100 again fires again. The handler runs on
				// the setter's thread, after SetValue returns.
				if (value == this.Maximum)
				{
					if (null!=this.complete)
					this.complete();
				}
			}
			get
			{
				return GetValue();
			}
		}
		private float GetValue()
		{
			if (this.InvokeRequired)
			{
				// Invoke blocks until the UI thread has run GetValue, then the boxed float is
				// unboxed.
				return (float)this.Invoke(new GetValueHandler(GetValue));
			}
			else
			{
				return this.progressBarEx1.Value;
			}
		}
		private void SetValue(float value)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetValueHandler(SetValue), value);
			}
			else
			{
				this.progressBarEx1.Value = value;
			}
		}
		

		/// <summary>
		/// Maximum and Minimum reach the control without Invoke, so they must be used from the UI
		/// thread.
		/// </summary>
		public float Maximum
		{
			get { return this.progressBarEx1.Maximum; }
			set { this.progressBarEx1.Maximum = value; }
		}

		public float Minimum
		{
			get { return this.progressBarEx1.Minimum; }
			set { this.progressBarEx1.Minimum = value; }
		}

		/// <summary>
		/// Text hides Form.Text and sets the bar's caption, not the window title;
		/// InitializeComponent uses base.Text for the title.
		/// </summary>
		public string Text
		{
			get
			{
				return GetText();
			}

			set
			{
				SetText(value);
			}
		}
		private string GetText()
		{
			if (this.InvokeRequired)
			{
				return this.Invoke(new GetTextHandler(GetText)).ToString();
			}
			else
			{
				return this.progressBarEx1.Text;
			}
		}
		private void SetText(string value)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetTextHandler(SetText), value);
			}
			else
			{
				this.progressBarEx1.Text = value;
			}
		
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.progressBarEx1 = new Ixsavo.Controls.ProgressBarEx();
			this.SuspendLayout();
			// 
			// progressBarEx1
			// 
			this.progressBarEx1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(104)))), ((int)(((byte)(104)))));
			this.progressBarEx1.BorderSytle = Ixsavo.Controls.BorderStyles.XPBorder;
			this.progressBarEx1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.progressBarEx1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.progressBarEx1.FillStyle = Ixsavo.Controls.FillStyleEnum.Progress;
			this.progressBarEx1.ForeColor = System.Drawing.Color.Black;
			this.progressBarEx1.LineGradientModu = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
			this.progressBarEx1.Location = new System.Drawing.Point(0, 0);
			this.progressBarEx1.Maximum = 100F;
			this.progressBarEx1.Minimum = 0F;
			this.progressBarEx1.Name = "progressBarEx1";
			this.progressBarEx1.PaintProgressStep = 0.1F;
			this.progressBarEx1.ProgressDirection = Ixsavo.Controls.ProgressDirectionEnum.Horizontal;
			this.progressBarEx1.Size = new System.Drawing.Size(549, 23);
			this.progressBarEx1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.progressBarEx1.TabIndex = 0;
			this.progressBarEx1.Text = "正在更新";
			this.progressBarEx1.Value = 20F;
			// 
			// ProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(549, 23);
			this.Controls.Add(this.progressBarEx1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ProgressForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			base.Text = "ProgressForm";
			this.TransparencyKey = System.Drawing.SystemColors.Control;
			this.ResumeLayout(false);

		}

		#endregion
	}
}
