using Editing.Tools;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Editing.Forms
{
    /// <summary>
    /// Makes a draft from a template draft of Jianyin.JYPath and a list of videos; the mode 发布
    /// also publishes it.
    /// </summary>
    public class JianyinForm : Form
    {
        private Jianyin jianyin = null;

        internal ComboBox comboTemplate = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };

        internal ComboBox comboMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 100 };

        internal DataGridView gridVideos = new DataGridView { Dock = DockStyle.Fill };

        internal Button buttonRun = new Button { Text = "生成", AutoSize = true };

        internal Label labelResult = new Label { AutoSize = true, Margin = new Padding(12, 9, 3, 3) };

        public JianyinForm(Jianyin jianyin)
        {
            this.jianyin = jianyin;
            Text = "剪映";
            Size = new Size(760, 420);
            // Each subfolder of JYPath is listed as a template; if JYPath does not exist the list
            // stays empty.
            if (Directory.Exists(Jianyin.JYPath))
            {
                foreach (string folder in Directory.GetDirectories(Jianyin.JYPath))
                {
                    comboTemplate.Items.Add(Path.GetFileName(folder));
                }
            }
            comboMode.Items.AddRange(new object[] { "草稿", "发布" });
            comboMode.SelectedIndex = 0;
            gridVideos.Columns.Add("foldername", "文件夹");
            gridVideos.Columns.Add("filename", "文件名");
            gridVideos.Columns.Add("videoW", "宽");
            gridVideos.Columns.Add("videoH", "高");
            buttonRun.Click += ButtonRun_Click;
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            bar.Controls.AddRange(new Control[] { new Label { Text = "模板", AutoSize = true, Margin = new Padding(3, 9, 3, 3) }, comboTemplate, comboMode, buttonRun, labelResult });
            Controls.Add(gridVideos);
            Controls.Add(bar);
        }

        private void ButtonRun_Click(object sender, EventArgs e)
        {
            // With nothing selected in comboTemplate, Text is empty and so is modelname.
            MaterialsData materialsdata = new MaterialsData { mode = comboMode.Text, modelname = comboTemplate.Text };
            foreach (DataGridViewRow row in gridVideos.Rows)
            {
                // The grid's blank new-row placeholder is skipped, or it would add a video with
                // empty names and a size of 0.
                if (!row.IsNewRow)
                {
                    // Convert gives an empty name and a size of 0 for an empty cell, and throws
                    // FormatException for text that is not a number.
                    materialsdata.fileDatas.Add(new FileData
                    {
                        foldername = Convert.ToString(row.Cells[0].Value),
                        filename = Convert.ToString(row.Cells[1].Value),
                        videoW = Convert.ToInt32(row.Cells[2].Value),
                        videoH = Convert.ToInt32(row.Cells[3].Value),
                    });
                }
            }
            // This is the template's own folder under JYPath, with a trailing backslash, and it is
            // set before SetMaterial runs.
            jianyin.MaterialsPath = Jianyin.JYPath + @"\" + materialsdata.modelname + @"\";
            jianyin.SetMaterial(materialsdata);
            // Shows the template folder, not the new draft's folder.
            labelResult.Text = jianyin.MaterialsPath;
        }
    }
}
