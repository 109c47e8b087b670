/*
 * Produces HTML fragments, as strings, for the system dialogs of the writing client: the settings
 * panel, the add/edit form for one sensitive-word pair, the batch form for such pairs, and the
 * set-password and lock-screen forms. Each method appends markup to a StringBuilder and returns
 * the text. Only System_Edit_Html and Sensitive_Edit_Html read data, from a DataRow the caller
 * supplies. The markup uses layui form classes and wires buttons to page script functions by name,
 * such as System_Save, Sensitive_Save and locking_opening, so element ids and onclick names here
 * must stay in step with that script. No method here writes to storage.
 */
using System.Linq;
using System.Text;
using System.Data;
using Calvito.Data;
using Calvito.Base;

namespace Calvito.WTClass
{
    /// <summary>
    /// 系统HTML类
    /// </summary>
    public class Api_System_Html
    {
        /// <summary>
        /// 写作设置
        /// </summary>
        /// <returns></returns>
        public string System_Edit_Html(DataRow dr)
        {
            // Returns an empty string when dr is null, so the caller gets no panel at all rather
            // than a form with blank values.
            StringBuilder sb_html = new StringBuilder();

            if (dr != null)
            {
                sb_html.Append("<div id=\"div_system\">");

                sb_html.Append("<div class=\"sysbox\">");
                // The left menu has six entries. The first four call SytemBar with the number of
                // the panel, sysbox-1 to sysbox-4, that they reveal. The last two call their own
                // handlers instead of switching panels.
                sb_html.Append("<div class=\"sys-left\"><ul>");
                // Only entry 1 carries the class mon, matching panel 1 as the only panel rendered
                // without display: none, so the dialog opens on the machine code.
                sb_html.Append("<li><a href=\"javascript:;\" onclick=\"SytemBar('1')\" id=\"stmbar-1\" class=\"mon\">软件标识</a></li>");
                sb_html.Append("<li><a href=\"javascript:;\" onclick=\"SytemBar('2')\" id=\"stmbar-2\">写作设置</a></li>");
                sb_html.Append("<li><a href=\"javascript:;\" onclick=\"SytemBar('3')\" id=\"stmbar-3\">关于我们</a></li>");
                sb_html.Append("<li><a href=\"javascript:;\" onclick=\"SytemBar('4')\" id=\"stmbar-4\">软件更新</a></li>");
                sb_html.Append("<li><a href=\"javascript:;\" onclick=\"SytemBar_Help()\">软件帮助</a></li>");
                sb_html.Append("<li><a href=\"javascript:;\" onclick=\"SytemBar_Sensitive()\">敏感词管理</a></li>");
                sb_html.Append("</ul></div>");
                sb_html.Append("<div class=\"sys-box\">");
                sb_html.Append("<div class=\"sys-cont\">");

                //标识信息
                sb_html.Append("<div class=\"sysboxul\" id=\"sysbox-1\">");
                sb_html.Append("<div class=\"syb-text\">如下是本软件的标识码:</div>");
                // Shows the same machine key that CalviToDownApi sends as client_id.
                sb_html.Append("<div class=\"syb-sview\">" + Base_Machine.CalvitoSoftKey() + "</div>");
                sb_html.Append("<div class=\"syb-text\">这是本电脑唯一的标识码。</div></div>");

                //写作设置页面
                sb_html.Append("<div class=\"sysboxul swritebox\" id=\"sysbox-2\" style=\"display: none;\">");
                // lay-filter bookinfo is used by every form built in this file and in
                // Api_Topic_Html.
                sb_html.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
                sb_html.Append("<div class=\"syb-text\">默认创建作品选项:</div>");
                sb_html.Append("<div class=\"syb-text\">");
                sb_html.Append("<p>");
                // Each of the seven default-module checkboxes is checked only when Check_intid of
                // its column gives exactly "1"; any other result leaves it unchecked.
                if (Base_Code.Check_intid(dr["NovelStroyOn"].ToString()) == "1")
                {
                    sb_html.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_story\" name=\"story\" value=\"story\" lay-skin=\"primary\" title=\"启用故事\">");
                }
                else
                {
                    sb_html.Append("<input type=\"checkbox\" id=\"book_story\" name=\"story\" value=\"story\" lay-skin=\"primary\" title=\"启用故事\">");
                }
                if (Base_Code.Check_intid(dr["NovelSetupOn"].ToString()) == "1")
                {
                    sb_html.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_rules\" name=\"rules\" value=\"rules\" lay-skin=\"primary\" title=\"启用设定\">");
                }
                else
                {
                    sb_html.Append("<input type=\"checkbox\" id=\"book_rules\" name=\"rules\" value=\"rules\" lay-skin=\"primary\" title=\"启用设定\">");
                }
                if (Base_Code.Check_intid(dr["NovelSharacterOn"].ToString()) == "1")
                {
                    // The line break after the third checkbox and the three p blocks lay the seven
                    // boxes out as rows of three, three and one.
                    sb_html.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_sharacter\" name=\"sharacter\" value=\"sharacter\" lay-skin=\"primary\" title=\"启用人物\"><br />");
                }
                else
                {
                    sb_html.Append("<input type=\"checkbox\" id=\"book_sharacter\" name=\"sharacter\" value=\"sharacter\" lay-skin=\"primary\" title=\"启用人物\"><br />");
                }
                sb_html.Append("</p>");
                sb_html.Append("<p>");
                if (Base_Code.Check_intid(dr["NovelBookOn"].ToString()) == "1")
                {
                    sb_html.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_catalog\" name=\"catalog\" value=\"catalog\" lay-skin=\"primary\" title=\"启用写作\">");
                }
                else
                {
                    sb_html.Append("<input type=\"checkbox\" id=\"book_catalog\" name=\"catalog\" value=\"catalog\" lay-skin=\"primary\" title=\"启用写作\">");
                }
                if (Base_Code.Check_intid(dr["NovelAfflatusOn"].ToString()) == "1")
                {
                    sb_html.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_ideas\" name=\"ideas\" value=\"ideas\" lay-skin=\"primary\" title=\"启用细纲\">");
                }
                else
                {
                    sb_html.Append("<input type=\"checkbox\" id=\"book_ideas\" name=\"ideas\" value=\"ideas\" lay-skin=\"primary\" title=\"启用细纲\">");
                }
                // book_material and book_synopsis both carry the name primary, so only their ids
                // set them apart.
                if (Base_Code.Check_intid(dr["NovelMaterialOn"].ToString()) == "1")
                {
                    sb_html.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_material\" name=\"primary\" value=\"material\" lay-skin=\"primary\" title=\"启用素材\">");
                }
                else
                {
                    sb_html.Append("<input type=\"checkbox\" id=\"book_material\" name=\"primary\" value=\"material\" lay-skin=\"primary\" title=\"启用素材\">");
                }
                sb_html.Append("</p>");
                sb_html.Append("<p>");
                if (Base_Code.Check_intid(dr["NovelSynopsisOn"].ToString()) == "1")
                {
                    sb_html.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_synopsis\" name=\"primary\" value=\"synopsis\" lay-skin=\"primary\" title=\"启用事件轴\">");
                }
                else
                {
                    sb_html.Append("<input type=\"checkbox\" id=\"book_synopsis\" name=\"primary\" value=\"synopsis\" lay-skin=\"primary\" title=\"启用事件轴\">");
                }
                sb_html.Append("</p>");
                sb_html.Append("</div>");

                sb_html.Append("<div class=\"syb-text\">写作正文设定:</div>");
                sb_html.Append("<div class=\"syb-item\">");
                sb_html.Append("<div class=\"syb-input-text\">使用字体：</div>");
                sb_html.Append("<div class=\"syb-input-value\">");

                sb_html.Append("<select id=\"dl_font\">");
                // The font list is fixed, and the option whose text equals DocFontName exactly is
                // marked selected. A stored name not in the list marks none, and the browser then
                // shows the first entry, 宋体.
                string[] s_font = { "宋体", "黑体", "微软雅黑", "仿宋", "楷体", "新宋体", "华文中宋", "隶书", "微软正黑体", "幼圆" };
                for (int i_font = 0; i_font < s_font.Length; i_font++)
                {
                    if (dr["DocFontName"].ToString() == s_font[i_font].ToString())
                    {
                        sb_html.Append("<option value=\"" + s_font[i_font].ToString() + "\" selected=\"selected\">" + s_font[i_font].ToString() + "</option>");
                    }
                    else
                    {
                        sb_html.Append("<option value=\"" + s_font[i_font].ToString() + "\">" + s_font[i_font].ToString() + "</option>");
                    }
                }
                sb_html.Append("</select>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"syb-item\">");
                sb_html.Append("<div class=\"syb-input-text\">字号大小：</div>");
                sb_html.Append("<div class=\"syb-input-value\">");

                sb_html.Append("<select name=\"modules\" id=\"dl_font_size\">");
                // Sizes are matched as full strings including the unit: a stored 16px selects the
                // third option, while a stored 16 matches nothing.
                string[] s_font_size = { "12px", "14px", "16px", "20px", "22px", "24px", "36px", "48px" };
                for (int i_fs = 0; i_fs < s_font_size.Length; i_fs++)
                {
                    if (dr["DocFontSize"].ToString() == s_font_size[i_fs].ToString())
                    {
                        sb_html.Append("<option value=\"" + s_font_size[i_fs].ToString() + "\" selected=\"selected\">" + s_font_size[i_fs].ToString() + "</option>");
                    }
                    else
                    {
                        sb_html.Append("<option value=\"" + s_font_size[i_fs].ToString() + "\">" + s_font_size[i_fs].ToString() + "</option>");
                    }
                }
                sb_html.Append("</select>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");

                sb_html.Append("<div class=\"datasplae-5\"></div>");

                // Each setting block uses the same layout: a syb-text heading, then a syb-item row
                // with syb-input-text and syb-input-value cells.
                sb_html.Append("<div class=\"syb-text\">写作自动保存间隔:</div>");
                sb_html.Append("<div class=\"syb-item\">");
                sb_html.Append("<div class=\"syb-input-text\">间隔时间（单位秒）：</div>");
                sb_html.Append("<div class=\"syb-input-value\">");
                // The interval is shown as Check_intid returns it. The placeholder's minimum of 10
                // seconds and the maxlength of 4 are the only limits the markup sets, and this
                // method checks neither.
                sb_html.Append("<input id=\"txt_write_space\" value=\"" + Base_Code.Check_intid(dr["DocSaveTime"].ToString()) + "\" type=\"text\" placeholder=\"至少10秒\" maxlength=\"4\" />");
                sb_html.Append("</div>");
                sb_html.Append("</div>");

                sb_html.Append("<div class=\"datasplae-5\"></div>");

                sb_html.Append("<div class=\"syb-text\">写作历史保存条数:</div>");
                sb_html.Append("<div class=\"syb-item\">");
                sb_html.Append("<div class=\"syb-input-text\">每章保存的历史数量：</div>");
                sb_html.Append("<div class=\"syb-input-value\">");
                // maxlength 2 caps typing at two digits; the stored value is shown through
                // Check_intid as with the interval.
                sb_html.Append("<input id=\"txt_write_hsum\" value=\"" + Base_Code.Check_intid(dr["DocSaveBakCount"].ToString()) + "\" type=\"text\" placeholder=\"至多100条\" maxlength=\"2\" />");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"datasplae-25\"></div>");

                sb_html.Append("<div class=\"layui-form-item\">");
                sb_html.Append("<div class=\"layui-input-block\">");
                sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"System_Save();\">保存</button>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                // Closes the layui form and then panel 2.
                sb_html.Append("</div>");
                sb_html.Append("</div>");


                //关于我们页面
                sb_html.Append("<div class=\"sysboxul\" id=\"sysbox-3\" style=\"display: none;\">");
                // Panels 3 and 4 both print the Cfgversion column as stored, without passing it
                // through Check_intid or OutputText.
                sb_html.Append("<div class=\"syb-text\">版本信息：云笺写作 " + dr["Cfgversion"].ToString() + "</div>");
                sb_html.Append("<div class=\"syb-text\">");
                sb_html.Append("软件官网：<a href=\"http://www.calvito.example/writer/index.html\" target=\"_blank\">http://www.calvito.example/writer/index.html</a>");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"syb-text\">");
                // This line closes both the link's div and panel 3.
                sb_html.Append("写作素材：<a href=\"http://sucai.calvito.example\" target=\"_blank\">http://www.calvito.example</a></div></div>");

                //软件升级
                sb_html.Append("<div class=\"sysboxul\" id=\"sysbox-4\" style=\"display: none;\">");
                sb_html.Append("<div class=\"syb-text\">当前版本：云笺写作 " + dr["Cfgversion"].ToString() + "</div>");
                sb_html.Append("<div class=\"syb-text\">");
                // The update check starts only from this link; the aupdatetag span below is left
                // empty here.
                sb_html.Append("<a href=\"javascript:void(0)\" onclick=\"syscheckupdate()\" class=\"aupdate\" id=\"aupdate\">检查更新</a>");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"syb-text\">");
                sb_html.Append("<span id=\"aupdatetag\"></span>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");

                // These four closing tags end sys-cont, sys-box, sysbox and div_system, in that
                // order, balancing the openings at the top of the method.
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
            }
            //返回字符串 
            return sb_html.ToString();
        }

        /// <summary>
        /// 编辑敏感词 HTML
        /// </summary>
        /// <returns></returns>
        public string Sensitive_Edit_Html(DataRow dr)
        {
            // A row means edit mode and null means add mode. Both branches emit the same ids,
            // txt_senword, txt_repword and chk_flag, so one client save routine can read either
            // form.
            StringBuilder sb_html = new StringBuilder();
            //修改模式 HTML Start
            if (dr != null)
            {
                sb_html.Append("<div id=\"div_sensitive\" class=\"datawinbox\">");
                sb_html.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");

                sb_html.Append("<div class=\"layui-form-item\">");
                sb_html.Append("<label class=\"layui-form-label\">敏感词</label>");
                sb_html.Append("<div class=\"layui-input-block\">");
                sb_html.Append("<div class=\"layui-col-xs10\">");
                // Stored words pass through Base_Code.OutputText before they are placed in the
                // value attribute. The 150-character maxlength applies to both words.
                sb_html.Append("<input type=\"text\" id=\"txt_senword\" name=\"title\" lay-verify=\"title\" value=\"" + Base_Code.OutputText(dr["SVSenWord"].ToString()) + "\" autocomplete=\"off\" placeholder=\"请输入敏感词\" maxlength=\"150\" class=\"layui-input\">");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");

                sb_html.Append("<div class=\"layui-form-item\">");
                sb_html.Append("<label class=\"layui-form-label\">替换词</label>");
                sb_html.Append("<div class=\"layui-input-block\">");
                sb_html.Append("<div class=\"layui-col-xs10\">");
                sb_html.Append("<input type=\"text\" id=\"txt_repword\" name=\"title\" lay-verify=\"title\" value=\"" + Base_Code.OutputText(dr["SVReplacenWord"].ToString()) + "\" autocomplete=\"off\" placeholder=\"请输入替换词\" maxlength=\"150\" class=\"layui-input\">");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");

                sb_html.Append("<div class=\"layui-form-item\" pane=\"\">");
                sb_html.Append("<label class=\"layui-form-label\">启用</label>");
                sb_html.Append("<div class=\"layui-input-block\">");
                // The enable box is checked only when SVFlag gives "1" through Check_intid.
                if (Base_Code.Check_intid(dr["SVFlag"].ToString()) == "1")
                {
                    sb_html.Append("<input type=\"checkbox\" checked=\"checked\"  name=\"booktype\" id=\"chk_flag\" lay-skin=\"primary\" title=\"选中为启用\">");
                }
                else
                {
                    sb_html.Append("<input type=\"checkbox\" name=\"booktype\" id=\"chk_flag\" lay-skin=\"primary\" title=\"选中为启用\">");
                }
                sb_html.Append("</div>");
                sb_html.Append("</div>");

                sb_html.Append("<div class=\"datasplae-20\">");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"layui-form-item\">");
                sb_html.Append("<div class=\"layui-input-block\">");
                // Edit mode passes the row's SVGuid to Sensitive_Save, and add mode passes an
                // empty string in the same place.
                sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"Sensitive_Save('" + dr["SVGuid"].ToString() + "');\">保存</button>");
                // Close calls layer.close with layer.index, which closes the most recently opened
                // layer.
                sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");

                sb_html.Append("</div>");
                sb_html.Append("</div>");
                //修改模式 HTML End
            }
            else
            {
                //添加模式 HTML Start
                sb_html.Append("<div id=\"div_sensitive\" class=\"datawinbox\">");
                sb_html.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
                sb_html.Append("<div class=\"layui-form-item\">");
                sb_html.Append("<label class=\"layui-form-label\">敏感词</label>");
                sb_html.Append("<div class=\"layui-input-block\">");
                sb_html.Append("<div class=\"layui-col-xs10\">");
                sb_html.Append("<input type=\"text\" id=\"txt_senword\"  name=\"title\" lay-verify=\"title\" value=\"\" autocomplete=\"off\" placeholder=\"请输入敏感词\" maxlength=\"150\" class=\"layui-input\">");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"layui-form-item\">");
                sb_html.Append("<label class=\"layui-form-label\">替换词</label>");
                sb_html.Append("<div class=\"layui-input-block\">");
                sb_html.Append("<div class=\"layui-col-xs10\">");
                sb_html.Append("<input type=\"text\" id=\"txt_repword\"  name=\"title\" lay-verify=\"title\" value=\"\" autocomplete=\"off\" placeholder=\"请输入替换词\" maxlength=\"150\" class=\"layui-input\">");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"layui-form-item\" pane=\"\">");
                sb_html.Append("<label class=\"layui-form-label\">启用</label>");
                sb_html.Append("<div class=\"layui-input-block\">");
                // A new pair's enable box always starts unchecked.
                sb_html.Append("<input type=\"checkbox\" name=\"booktype\" id=\"chk_flag\" lay-skin=\"primary\" title=\"选中为启用\">");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"datasplae-20\">");
                sb_html.Append("</div>");
                sb_html.Append("<div class=\"layui-form-item\">");
                sb_html.Append("<div class=\"layui-input-block\">");
                sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"Sensitive_Save('');\">保存</button>");
                sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                sb_html.Append("</div>");
                //添加模式 HTML End
            }
            return sb_html.ToString();
        }

        /// <summary>
        /// 敏感词批量 HTML
        /// </summary>
        /// <returns></returns>
        public string Sensitive_Batch_Html()
        {
            StringBuilder sb_html = new StringBuilder();
            // Emits a fixed form that reads no data: a note, a 180px textarea txt_content, and a
            // button that calls Sensitive_Batch_Save. The note asks for one word:replacement pair
            // per line, and the placeholder also names commas and spaces as separators. This
            // method does not split the text itself.
            sb_html.Append("<div id=\"div_sensitivebatch\" class=\"datawinbox\">");
            sb_html.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");

            //备注信息
            sb_html.Append("<div class=\"layui-col-xs10\">");
            sb_html.Append("每对敏感词与替换词为一行，中间以冒号为分隔。");
            sb_html.Append("</div>");

            sb_html.Append("<div class=\"datasplae-10\"></div>");

            sb_html.Append("<div class=\"layui-col-xs12\">");
            sb_html.Append("<textarea id=\"txt_content\" placeholder=\"格式如敏感词:替换词，同时支持逗号、空格等分隔符。\" class=\"layui-textarea\" style=\"height: 180px;\"></textarea>");
            sb_html.Append("</div>");

            sb_html.Append("<div class=\"datasplae-20\"></div>");

            sb_html.Append("<div class=\"layui-form-item\">");
            sb_html.Append("<div class=\"layui-input-block\">");
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"Sensitive_Batch_Save();\">批量保存</button>");
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            return sb_html.ToString();
        }

        /// <summary>
        /// 软件锁定设定html
        /// </summary>
        /// <returns></returns>
        public string System_LockSet_Html()
        {
            // Emits two plain text inputs, txt_lockword and txt_lockword_reg, each limited to 20
            // characters, unlike the password-type input on the lock screen. The two entries are
            // not compared in this method, and the Save button calls locking_save.
            StringBuilder sb_html = new StringBuilder();
            sb_html.Append("<div class=\"datawinbox\" id=\"div_lock_box\">");
            sb_html.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
            sb_html.Append("<div class=\"layui-form-item\">");
            sb_html.Append("<label class=\"layui-form-label\">锁定密码</label>");
            sb_html.Append("<div class=\"layui-input-block\">");
            sb_html.Append("<div class=\"layui-col-xs10\">");
            sb_html.Append("<input type=\"text\"  id=\"txt_lockword\" lay-verify=\"title\" autocomplete=\"off\" placeholder=\"请输入锁定密码\" maxlength=\"20\" class=\"layui-input\">");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");

            sb_html.Append("<div class=\"layui-form-item\" pane=\"\">");
            sb_html.Append("<label class=\"layui-form-label\">确认密码</label>");
            sb_html.Append("<div class=\"layui-input-block\">");
            sb_html.Append("<div class=\"layui-col-xs10\">");
            sb_html.Append("<input type=\"text\" id=\"txt_lockword_reg\" lay-verify=\"title\" autocomplete=\"off\" placeholder=\"请输入再次确认密码\" maxlength=\"20\" class=\"layui-input\">");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");

            sb_html.Append("<div class=\"datasplae-20\"></div>");

            sb_html.Append("<div class=\"layui-form-item\">");
            sb_html.Append("<div class=\"layui-input-block\">");
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"locking_save();\">保存</button>");
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            return sb_html.ToString();
        }

        /// <summary>
        /// 软件锁定屏幕html
        /// </summary>
        /// <returns></returns>
        public string System_Locking_Html()
        {
            StringBuilder sb_html = new StringBuilder();
            // The lock screen is rendered hidden with display: none; showing it is left to the
            // page.
            sb_html.Append("<div class=\"datawinbox\" id=\"div_locking\" style=\"display: none;\">");
            sb_html.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
            sb_html.Append("<div class=\"litem_text\">请输入解屏密码进行解屏。</div>");
            sb_html.Append("<div class=\"litem_text\">");
            // Key presses in the password box call keyup_opening with the event and btnlocking,
            // which is the id of the confirm button below.
            sb_html.Append("<input type=\"password\" id=\"txt_lockpw\" lay-verify=\"title\" onkeydown=\"keyup_opening(event,'btnlocking');\" placeholder=\"请输入锁定密码\" style=\"width: 180px; margin-right: auto; margin-left: auto;\" maxlength=\"20\" class=\"layui-input\">");
            sb_html.Append("</div>");
            sb_html.Append("<div class=\"litem_text\">");
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" id=\"btnlocking\" onclick=\"locking_opening();\">确定</button>");
            // The second button calls locking_reset, labelled as clearing and resetting the
            // password.
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"locking_reset();\">清空&重设</button>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            return sb_html.ToString();
        }
    }
}
