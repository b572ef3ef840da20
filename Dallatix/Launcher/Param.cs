/*
 * Edits the path configurations held by SystemConfig. The list box shows each configuration's
 * name, with " *" after the active one, and selecting an entry copies its name and three addresses
 * into the four text boxes. Each button goes through SystemConfig to save over the selected entry,
 * add one, delete one or make one active. It then rebuilds the list with LoadConfigs, so the
 * marker and the selection follow the stored state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DallaTix.App_Code;

namespace DallaTix
{
    /// <summary>
    /// The login parameters (config_new.path through SystemConfig): each configuration names an auth address,
    /// a log-in address and a reset address; one of them is active.
    /// </summary>
    public class Param : Form
    {
        private readonly ListBox lstConfigs = new ListBox();
        private readonly TextBox[] fields = { new TextBox(), new TextBox(), new TextBox(), new TextBox() };

        public Param()
        {
            Text = "登录参数";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(460, 230);
            lstConfigs.SetBounds(10, 10, 130, 170);
            Controls.Add(lstConfigs);
            // The captions and text boxes share one index order (name, auth, log-in, reset), and
            // the selection handler and Save rely on that order.
            string[] captions = { "名称", "认证地址", "登录地址", "重置地址" };
            for (int i = 0; i < fields.Length; i++)
            {
                // Rows are 30 pixels apart, and each label sits 4 pixels below its box so the
                // texts line up.
                Controls.Add(new Label { Text = captions[i], Bounds = new Rectangle(150, 14 + 30 * i, 60, 20) });
                fields[i].SetBounds(215, 10 + 30 * i, 235, 20);
                Controls.Add(fields[i]);
            }
            // With nothing selected, SelectedIndex is -1, so this button saves a new entry just as
            // the add button does.
            AddButton("保存", 150, (s, e) => Save(lstConfigs.SelectedIndex));
            AddButton("新增", 225, (s, e) => Save(-1));
            AddButton("删除", 300, (s, e) =>
            {
                if (!SystemConfig.Delete(lstConfigs.SelectedIndex)) Utility.ShowError("不能删除启用中的配置");
                LoadConfigs();
            });
            AddButton("启用", 375, (s, e) =>
            {
                if (lstConfigs.SelectedIndex >= 0) SystemConfig.ActiveIndex = lstConfigs.SelectedIndex;
                LoadConfigs();
            });
            lstConfigs.SelectedIndexChanged += (s, e) =>
            {
                if (lstConfigs.SelectedIndex < 0) return;
                PathConfig pc = SystemConfig.configs[lstConfigs.SelectedIndex];
                fields[0].Text = pc.name;
                fields[1].Text = pc.authpath;
                fields[2].Text = pc.logpath;
                fields[3].Text = pc.resetPath;
            };
            string init = SystemConfig.AuthPath; // reads config_new.path or config.path into SystemConfig.configs
            LoadConfigs();
        }

        private void AddButton(string text, int x, EventHandler click)
        {
            Button button = new Button { Text = text, Bounds = new Rectangle(x, 190, 70, 28) };
            button.Click += click;
            Controls.Add(button);
        }

        private void LoadConfigs()
        {
            lstConfigs.Items.Clear();
            for (int i = 0; i < SystemConfig.configs.Length; i++)
            {
                lstConfigs.Items.Add(SystemConfig.configs[i].name + (i == SystemConfig.activeindex ? " *" : ""));
            }
            // Items.Clear has reset the selection, so selecting the active entry again raises
            // SelectedIndexChanged and refills the text boxes.
            lstConfigs.SelectedIndex = SystemConfig.activeindex;
        }

        private void Save(int index)
        {
            PathConfig pc = new PathConfig { name = fields[0].Text.Trim(), authpath = fields[1].Text.Trim(), logpath = fields[2].Text.Trim(), resetPath = fields[3].Text.Trim() };
            // Saving over an entry keeps that entry's active flag, while a new entry (index -1)
            // starts inactive.
            pc.isactive = index >= 0 && SystemConfig.configs[index].isactive;
            // A false result is reported as a duplicate name, and the list is reloaded in either
            // case.
            if (!SystemConfig.Save(index, pc)) Utility.ShowError("配置名称已存在");
            LoadConfigs();
        }
    }
}
