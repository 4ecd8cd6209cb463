using AutoRobot.TControl;
using Editing.Forms;
using Editing.Tools;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AutoRobot.Tests
{
    public class JianyingTests
    {
        /// <summary>
        /// Static initializers run in textual order, so Drafts is set before Start uses it.
        /// </summary>
        private static readonly string Drafts = Ui.TempDir();

        /// <summary>One for the test run, as in the program: UITool's event is static.</summary>
        private static readonly Jianyin jianyin = Start();

        private static Jianyin Start()
        {
            // Written first, so the drafts folder and delay are in Config before the Jianyin
            // exists.
            IniFile.WriteString("Config", "JYPath", Drafts);
            IniFile.WriteString("Config", "Delay", "2");
            return new Jianyin();
        }

        /// <summary>
        /// One video V and one segment G referring to S, C, M and F. That makes six ids, one of
        /// each kind.
        /// </summary>
        private const string Draft = "{\"materials\":{\"videos\":[{\"id\":\"V\",\"path\":\"\",\"width\":0,\"height\":0}],"
            + "\"speeds\":[{\"id\":\"S\"}],\"sound_channel_mappings\":[{\"id\":\"M\"}],\"audio_fades\":[{\"id\":\"F\"}],"
            + "\"canvases\":[{\"id\":\"C\"}],\"material_animations\":[]},"
            + "\"tracks\":[{\"segments\":[{\"id\":\"G\",\"material_id\":\"V\",\"extra_material_refs\":[\"S\",\"C\",\"M\",\"F\"]}]}]}";

        /// <summary>Makes a template draft and opens the Jianying window on it with two videos.</summary>
        private static JianyinForm Open(string template, string mode)
        {
            string folder = Path.Combine(Drafts, template);
            Directory.CreateDirectory(Path.Combine(folder, "Resources"));
            // A file in Resources, so the test can check that the new draft's Resources ends up
            // empty.
            File.WriteAllText(Path.Combine(folder, "Resources", "r.txt"), "r");
            File.WriteAllText(Path.Combine(folder, "draft_content.json"), Draft);
            File.WriteAllText(Path.Combine(folder, "key_value.json"), "{}");
            // Copied unchanged into the draft.
            File.WriteAllText(Path.Combine(folder, "draft_meta_info.json"), "{\"kept\":1}");
            // The template folder is made before the form, because the form lists templates only
            // when it is built.
            JianyinForm form = new JianyinForm(jianyin);
            form.Show();
            form.comboTemplate.SelectedItem = template;
            form.comboMode.SelectedItem = mode;
            form.gridVideos.Rows.Add("/v", "a.mp4", 1920, 1080);
            form.gridVideos.Rows.Add("/v", "b.mp4", 720, 1280);
            return form;
        }

        private static string[] Names(string folder)
        {
            return Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void DraftIsMadeBesideTheTemplateWithEachVideo()
        {
            JianyinForm form = Open("tplA", "草稿");
            try
            {
                form.buttonRun.PerformClick();
            }
            finally
            {
                form.Close();
            }
            // The draft is made beside the template and named as the template, then "ZJ", then 14
            // digits.
            string made = Directory.GetDirectories(Drafts, "tplAZJ*").Single();
            Assert.Matches(@"tplAZJ\d{14}$", made);
            JObject draft = JObject.Parse(File.ReadAllText(Path.Combine(made, "draft_content.json")));
            JToken materials = draft["materials"];
            JArray videos = (JArray)materials["videos"];
            // Path is foldername, a backslash, then filename, even when the folder uses '/'.
            Assert.Equal(new[] { "/v\\a.mp4", "/v\\b.mp4" }, videos.Select(v => (string)v["path"]));
            Assert.Equal(new[] { 1920, 720 }, videos.Select(v => (int)v["width"]));
            Assert.Equal(new[] { 1080, 1280 }, videos.Select(v => (int)v["height"]));
            JArray segments = (JArray)draft["tracks"][0]["segments"];
            // Segments keep video order, each pointing at its own video.
            Assert.Equal(videos.Select(v => (string)v["id"]), segments.Select(s => (string)s["material_id"]));
            // Each segment refers to its own fade, speed, canvas and sound mapping, none to the template's.
            for (int i = 0; i < 2; i++)
            {
                // Expected order: fade, speed, canvas, sound mapping.
                Assert.Equal(new[] { materials["audio_fades"][i]["id"], materials["speeds"][i]["id"], materials["canvases"][i]["id"], materials["sound_channel_mappings"][i]["id"] }.Select(t => (string)t),
                    segments[i]["extra_material_refs"].Select(t => (string)t));
            }
            Assert.Equal(2, ((JArray)materials["audio_fades"]).Count);
            List<string> ids = draft.Descendants().OfType<JProperty>().Where(p => p.Name == "id").Select(p => (string)p.Value).ToList();
            // Six kinds of id times two videos gives 12, all different, so none is reused from the
            // template or shared between videos.
            Assert.Equal(12, ids.Distinct().Count());
            Assert.Equal("{\"kept\":1}", File.ReadAllText(Path.Combine(made, "draft_meta_info.json")));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(made, "Resources")));

            // A template that is not there changes nothing.
            string[] before = Names(Drafts);
            // No folder "none" exists, so no draft may appear.
            jianyin.MaterialsPath = Drafts + @"\none\";
            jianyin.SetMaterial(new MaterialsData { mode = "草稿", modelname = "none" });
            Assert.Equal(before, Names(Drafts));
        }

        [Fact]
        public void PublishClicksTheExportStepsWithOnlyTheWorkingCopyInDrafts()
        {
            JianyinForm form = Open("tplB", "发布");
            string[] before = Names(Drafts);
            List<string> clicked = new List<string>();
            string[] during = null;
            bool over = false;
            // A window titled JianyingPro holding the four buttons publishing must click.
            Form jianyingPro = new Form { Text = "JianyingPro" };
            foreach (string name in new[] { "关闭", "确定", "导出", "草图" })
            {
                Button button = new Button { Text = name, Dock = DockStyle.Top };
                button.Click += (s, e) =>
                {
                    // The drafts folder is recorded at the first click, while the export steps
                    // run.
                    during = during ?? Names(Drafts);
                    clicked.Add(name);
                };
                jianyingPro.Controls.Add(button);
            }
            // Added after the Jianyin's own handler, so it runs once the drafts are back.
            UITool.UITool_EventHandler runOver = mess => over = true;
            UITool.UITool_Event += runOver;
            try
            {
                jianyingPro.Show();
                form.buttonRun.PerformClick();
                Assert.True(Ui.Pump(() => over, 30));
            }
            finally
            {
                UITool.UITool_Event -= runOver;
                jianyingPro.Close();
                form.Close();
            }
            // Clicked in the reverse of the order the buttons were added.
            Assert.Equal(new[] { "草图", "导出", "确定", "关闭" }, clicked);
            // Ordinal order puts "Data" before the tplB copy, and nothing else, not even a
            // template, is there during the clicks.
            Assert.Equal("Data", during[0]);
            Assert.Matches(@"^tplBZJ\d{14}$", during.Skip(1).Single());
            // Afterwards the drafts folder holds the same folders as before publishing.
            Assert.Equal(before, Names(Drafts));
        }

        [Fact]
        public void AutomationClicksOnlyAMatchingElement()
        {
            int clicks = 0;
            Button button = new Button { Text = "确定" };
            button.Click += (s, e) => clicks++;
            Form form = new Form();
            form.Controls.Add(button);
            try
            {
                form.Show();
                AutoMations autoMations = new AutoMations();
                // No element has this name, so nothing is clicked and IsClick stays false.
                autoMations.ForeachUI(new UiInfo { Name = "不在" });
                Assert.False(autoMations.IsClick);
                Assert.Equal(0, clicks);
                autoMations.ForeachUI(new UiInfo { Name = "确定" });
                Assert.True(autoMations.IsClick);
                Assert.Equal(1, clicks);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
