/*
 * Serves the document editor: each public method reads or writes SQLite tables through Data_Sqlite
 * with SQL text built by concatenation, passing string inputs through Sql_Str. Most methods wrap
 * their result in a Public_Msg envelope serialized to JSON, with msg 0 on success and another code
 * plus merror on failure. Doc_CharacterList, Getsqland, DocAfflatusFlas, Doc_Format_Api and
 * Doc_Format return a raw string instead. The list builders emit HTML whose click handlers call
 * client functions such as chooseInsertByID with element ids that the same markup defines. History
 * methods pair an ATM_Topic_History row with a file on disk named by THFilePath, and
 * Doc_Format_Api runs Doc_Format before rebuilding paragraphs from the '›' marker.
 */
using System;
using System.Web;
using System.IO;
using Newtonsoft.Json;
using System.Text;
using Calvito.Base;
using Calvito.Data;
using Calvito.Entity.Topic_Entity;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using System.Net;

namespace Calvito.WTClass
{
	/// <summary>
	/// 作品编辑
	/// </summary>		
	public class Api_Topic
	{
		#region 编辑
		#region 编辑文章
		/// <summary>
		/// Returns a JSON envelope whose data is a Topic_View_Entity and whose matta holds the
		/// autosave interval in milliseconds. Mode "3" works on ATM_Topic and mode "6" on
		/// ATM_Materials. Any other mode leaves the entity empty and msg at 0.
		/// </summary>
		public string Topic_Show(string guid, string mode)
		{
			Public_Msg<Topic_View_Entity> psg=new Public_Msg<Topic_View_Entity>();
			Topic_View_Entity tcse = new Topic_View_Entity();	
			var sessys = new Api_System();
			// Read outside the try block, so an exception here or at the DocSaveTime read below
			// reaches the caller instead of becoming msg 1000.
			DataRow d_doc = sessys.System_DataRow();
			psg.msg = 0;
			psg.merror="";
			// The "s" format gives the sortable form yyyy-MM-ddTHH:mm:ss, which is stored as the
			// add date of newly created rows.
			string nowtime = DateTime.Now.ToString("s");
			string t_content = "";	
			try
			{
				string sql="";			
				DataRow d_row=null;
				switch (mode)
				{
					case "3":
						// A missing topic is created lazily from the catalog row that has the same
						// guid, so a topic's AMGuid equals its chapter's TMGuid.
						if (Data_Sqlite.iData_Count("ATM_Topic where AMGuid='"+Sql_Str(guid)+"'")== false)
						{					
							// If this lookup or the column reads on it fail, the exception is
							// caught below and the caller gets msg 1000 with an empty entity.
							DataRow d_catalog=Data_Sqlite.iData_Row("Select * From ATM_Catalog where TMGuid='"+Sql_Str(guid)+"'");
							//章节创建新文章
							sql="Insert into ATM_Topic(AMGuid,AMBookGuid";
							sql+= ",AMname,AMWords,AMRemark";
							sql+= ",AMContent,AMorder,AMLock,AMMaterial";
							sql+= ",AMOutline,AMStory,AMDelFlag";
							sql+= ",DCContent,DCCharacterid,AMAddDate";
							// The book guid is copied from the catalog row as it is, while the
							// name goes through Sql_Str. The new row starts with 0 words, order
							// 10000, lock 0 and delete flag 0.
							sql+= ") values('"+Sql_Str(guid)+"','"+d_catalog["TMBGuid"].ToString()+"'";
							sql+= ",'"+Sql_Str(d_catalog["TMname"].ToString())+"','0',''";
							sql+= ",'','10000','0',''";	
							sql+= ",'','','0'";	
							sql+= ",'','','"+nowtime+"')";	
							Data_Sqlite.iData_Update(sql);									
						}	
																		
						//章节信息
						sql="select * From ATM_Topic where AMGuid='"+Sql_Str(guid)+"'";
						d_row=Data_Sqlite.iData_Row(sql);
						// Stored content is wrapped in one paragraph, followed by two empty
						// paragraphs, before being handed to the editor.
						t_content = "<p>"+Base_Code.OutputText(d_row["AMContent"].ToString())+"</p><p><br></p><p><br></p>";
					
						tcse.tcid=Base_Code.Check_intid(d_row["AMid"].ToString());
						tcse.tcguid = Base_Code.OutputText(d_row["AMGuid"].ToString());
						tcse.tcname = Base_Code.OutputText(d_row["AMname"].ToString());
						tcse.tcbookguid = Base_Code.OutputText(d_row["AMBookGuid"].ToString());
						// Check_intid yields a string, so Convert.ToInt32 parses it here.
						tcse.tcwords = Convert.ToInt32(Base_Code.Check_intid(d_row["AMWords"].ToString()));
						tcse.tcremark =Base_Code.OutputText(d_row["AMRemark"].ToString());
						tcse.tccontent = t_content;
						tcse.tcadddate = Base_Code.FormatDate_Fullen(d_row["AMAddDate"].ToString());  
						break;
					// Mirrors case "3" for materials, with MM-prefixed columns and a shorter
					// column list in the insert.
					case "6":
						//素材信息
						if (Data_Sqlite.iData_Count("ATM_Materials where MMGuid='"+Sql_Str(guid)+"'")== false)
						{					
							DataRow d_catalog=Data_Sqlite.iData_Row("Select * From ATM_Catalog where TMGuid='"+Sql_Str(guid)+"'");
							sql="Insert into ATM_Materials(MMGuid,MMBookGuid";
							sql+= ",MMname,MMWords,MMRemark";
							sql+= ",MMContent,MMorder,MMLock";
							sql+= ",MMDelFlag,MMAddDate) values('"+Sql_Str(guid)+"','"+d_catalog["TMBGuid"].ToString()+"'";
							sql+= ",'"+Sql_Str(d_catalog["TMname"].ToString())+"','0',''";
							sql+= ",'','10000','0','0','"+nowtime+"')";	
							Data_Sqlite.iData_Update(sql);									
						}	
						sql="select * From ATM_Materials where MMGuid='"+Sql_Str(guid)+"'";
						d_row=Data_Sqlite.iData_Row(sql);
						
						 t_content = "<p>"+Base_Code.OutputText(d_row["MMContent"].ToString())+"</p><p><br></p><p><br></p>";

						tcse.tcid=Base_Code.Check_intid(d_row["MMid"].ToString());
						tcse.tcguid = Base_Code.OutputText(d_row["MMGuid"].ToString());
						tcse.tcname = Base_Code.OutputText(d_row["MMname"].ToString());
						tcse.tcbookguid = Base_Code.OutputText(d_row["MMBookGuid"].ToString());
						tcse.tcwords = Convert.ToInt32(Base_Code.Check_intid(d_row["MMWords"].ToString()));
						tcse.tcremark =Base_Code.OutputText(d_row["MMRemark"].ToString());
						tcse.tccontent = t_content;
						tcse.tcadddate = Base_Code.FormatDate_Fullen(d_row["MMAddDate"].ToString());  
						break;
				}				
			}catch{
				psg.msg = 1000;
				psg.merror="数据错误。";
			}			
			psg.data = tcse;
			
			// Example: DocSaveTime "5" is raised to 10 and becomes 10000, while "30" becomes
			// 30000. Any value below 10 ends up as 10000.
			int n_timer=Convert.ToInt32(Base_Code.Check_intid(d_doc["DocSaveTime"].ToString()));
			if (n_timer<10){
				n_timer=10;
			}
			n_timer=(n_timer*1000);
			psg.matta = n_timer.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		#endregion

		#region 辅助字符
		/// <summary>
		/// 以人物名字选入编辑器
		/// </summary>
		public string Doc_CharacterList(string guid,string flag,string cid,string sword)
		{
			StringBuilder s_table=new StringBuilder();	
			// Returns raw HTML rather than a JSON envelope. Deleted characters (MCDelFlag other
			// than '0') are excluded.
			string sql="select * From ATM_Characters where MCDelFlag='0'";
			// The book filter is added only when guid is longer than 30 characters, so a shorter
			// guid lists characters from all books. A null guid throws here.
			if (guid.Length>30)
			{
				sql+=" and MCBookGuid='"+Sql_Str(guid)+"' ";
			}			
			// A non-empty search word takes precedence: when sword is set, flag and cid are
			// ignored and only the name match applies.
			if (string.IsNullOrEmpty(sword)){
				if (Base_Code.Check_intid(cid)!="0")
				{
					sql+=Getsqland(flag,cid);
				}
			}else{
				sql+=" and MCname like '%"+Sql_Str(sword)+"%' ";
			}
			sql+=" order by MCorder asc,MCid desc";
			DataTable dt_cs = Data_Sqlite.iData_Table(sql);
			foreach (DataRow row in dt_cs.Rows)
			{
				s_table.Append("<div class=\"pcchli\"><div class=\"pchpic\">");
				// Rows without an image get a fixed placeholder picture.
				if (row["MCImage"].ToString()=="")
				{
				 	s_table.Append("<img src=\"images/picture/m/11.png\"  />");
				}else{
				 	s_table.Append("<img src=\""+WebUtility.HtmlEncode(row["MCImage"].ToString())+"\" />");
				}

				// The span id chara_<MCid> is the same id passed to chooseInsertByID on the link
				// below, so clicking selects this span's name.
				s_table.Append("</div><div class=\"pchname\"><span id=\"chara_"+row["MCid"].ToString()+"\">"+WebUtility.HtmlEncode(row["MCname"].ToString())+"</span>");
				s_table.Append("<a href=\"javascript:void(0)\" onclick=\"chooseInsertByID('chara_"+row["MCid"].ToString()+"')\" ");
				s_table.Append("title=\"自动选择到文章中\">选择</a>");
				s_table.Append("<p>"+ WebUtility.HtmlEncode(row["MJobs"].ToString())+ "</p></div></div>");
			}
			return s_table.ToString();
		}
		/// <summary>
		/// Builds a SQL fragment " and &lt;column&gt; in (...)" from cid plus the ids of its direct
		/// child catalog rows, one level deep. Example: cid "12" whose catalog row has children 15
		/// and 16 gives "12,15,16", and flag "3" then yields " and MFactionsID in (12,15,16)". A
		/// cid of "0", or a flag outside 1 to 6, gives an empty string and so no filter.
		/// </summary>
		public string Getsqland(string flag,string cid)
		{
			string delsql="";
			string delcid="";				
			if (cid!="0")
			{
				delcid=cid;
				// Children are appended only when the catalog row exists; otherwise the list holds
				// cid alone.
				if  (Data_Sqlite.iData_Count("ATM_Catalog where TMid='"+Sql_Str(cid)+"'"))
				{					
					DataRow dr=Data_Sqlite.iData_Row("Select TMGuid From ATM_Catalog where TMid='"+Sql_Str(cid)+"'");
					DataTable dt=Data_Sqlite.iData_Table("Select TMid From ATM_Catalog where TMpguid='"+dr["TMGuid"].ToString()+"'");
					if (dt.Rows.Count>0)
					{
						foreach ( DataRow drr in dt.Rows)
						{
							delcid+=","+drr["TMid"];
						}
					}											
				}
				delcid=Base_Code.Check_String_List(delcid);
				switch (flag)
				{
					case "1":
						delsql=" and MSkillID in ("+delcid + ")";
						break;
					case "2":
						delsql=" and MPanoplylID in ("+delcid + ")";
						break;
					case "3":
						delsql=" and MFactionsID in ("+delcid + ")";
						break;
					case "4":
						delsql=" and MRaceID in ("+delcid + ")";
						break;
					case "5":
						delsql=" and MNationID in ("+delcid + ")";
						break;
					case "6":
						delsql=" and MJobsID in ("+delcid + ")";
						break;
				 }
			}
			return delsql;
		}
		/// <summary>
		/// 人物分类列表
		/// </summary>
		public string Doc_CharacterGroup(string bookguid,string cguid)
		{
			// Renders the book's category tree for the character picker as flat li items.
			// Top-level rows need TMCharLock '1' and TMPubFlag above 0, and second and third
			// levels are found by TMpguid without those conditions. The list is at most three
			// levels deep.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";				
			StringBuilder level1=new StringBuilder();	
			// The first entry passes '0' for both flag and id, matching the cid value for which
			// Doc_CharacterList adds no category condition.
			level1.Append("<li onclick=\"chooselidata('0','0','不限','character-input','im-character')\" class=\"lim-li1\">不限</li>");
			string sql1 = "select TMid,TMGuid,TMname,TMBGuid,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMBGuid='"+Sql_Str(bookguid)+"' and TMDelFlag='0' and TMCharLock='1' and TMPubFlag>0 order by TMorder asc,TMid desc";
			DataTable dt_level1 = Data_Sqlite.iData_Table(sql1);
			foreach (DataRow row1 in dt_level1.Rows)
			{
				// Js_Attr escapes the name for a single-quoted script argument inside the
				// attribute, while HtmlEncode covers the visible text.
				level1.Append("<li onclick=\"chooselidata('"+row1["TMPubFlag"].ToString()+"','"+row1["TMid"].ToString()+"','"+Js_Attr(row1["TMname"].ToString())+"','character-input','im-character')\" class=\"lim-li1\">"+WebUtility.HtmlEncode(row1["TMname"].ToString())+"</li>");
				//第二层数据
				DataTable dt_level2 = Data_Sqlite.iData_Table("select TMid,TMGuid,TMBGuid,TMname,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMpguid='"+row1["TMGuid"].ToString()+"' and TMDelFlag='0' order by TMorder asc,TMid desc");
				// One query runs per top-level row, and another per second-level row at the third
				// level.
				if (dt_level2.Rows.Count>0){
					foreach (DataRow row2 in dt_level2.Rows){							
						// Deeper items pass the top-level row's TMPubFlag, not their own, so every
						// item under a root carries that root's flag.
						level1.Append("<li onclick=\"chooselidata('"+row1["TMPubFlag"].ToString()+"','"+row2["TMid"].ToString()+"','"+Js_Attr(row2["TMname"].ToString())+"','character-input','im-character')\" class=\"lim-li2\">"+WebUtility.HtmlEncode(row2["TMname"].ToString())+"</li>");
						DataTable dt_level3 = Data_Sqlite.iData_Table("select TMid,TMGuid,TMBGuid,TMname,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMpguid='"+row2["TMGuid"].ToString()+"' and TMDelFlag='0' order by TMorder asc,TMid desc");
						if (dt_level3.Rows.Count>0){
							foreach (DataRow row3 in dt_level3.Rows){							
								level1.Append("<li onclick=\"chooselidata('"+row1["TMPubFlag"].ToString()+"','"+row3["TMid"].ToString()+"','"+Js_Attr(row3["TMname"].ToString())+"','character-input','im-character')\" class=\"lim-li3\">"+WebUtility.HtmlEncode(row3["TMname"].ToString())+"</li>");
							}
						}						
					}
				}
			}
			psg.merror="";
			psg.data = level1.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		/// <summary>
		/// 即兴创作设定
		/// </summary>
		public string Doc_SetupList(string bookguid)
		{
			// Builds nested divs for setting categories of model '5'. Only root rows, those whose
			// TMpguid is null or empty, start a block, and two further levels are nested under
			// each. Names go through OutputText rather than HtmlEncode.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";				
			StringBuilder level1=new StringBuilder();	
			
			string sql1 = "select TMid,TMGuid,TMname,TMBGuid,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMBGuid='"+Sql_Str(bookguid)+"' and (TMpguid is null or TMpguid='')  and TMDelFlag='0' and TMModel='5' order by TMorder asc,TMid desc";
			DataTable dt_level1 = Data_Sqlite.iData_Table(sql1);
			foreach (DataRow row1 in dt_level1.Rows)
			{
				level1.Append("<div class=\"sli\">");
				// Both the name link and the 选择 link call chooseInsertByID with setu_<TMid>, which
				// is the id of the name anchor.
				level1.Append("<div class=\"tbar\"><span><a href=\"javascript:void(0)\" onclick=\"chooseInsertByID('setu_"+row1["TMid"].ToString()+"')\" id=\"setu_"+row1["TMid"].ToString()+"\">"+Base_Code.OutputText(row1["TMname"].ToString())+"</a></span>");
				level1.Append("<em><a href=\"javascript:void(0)\" onclick=\"chooseInsertByID('setu_"+row1["TMid"].ToString()+"')\">选择</a></em></div>");
				//第二层数据
				DataTable dt_level2 = Data_Sqlite.iData_Table("select TMid,TMGuid,TMBGuid,TMname,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMpguid='"+row1["TMGuid"].ToString()+"' and TMDelFlag='0' order by TMorder asc,TMid desc");
				if (dt_level2.Rows.Count>0){
					foreach (DataRow row2 in dt_level2.Rows){
						// This div is closed only after its third-level children are appended, so
						// they nest inside it.
						level1.Append("<div class=\"dli\">");
						level1.Append("<span><a href=\"javascript:void(0)\" onclick=\"chooseInsertByID('setu_"+row2["TMid"].ToString()+"')\" id=\"setu_"+row2["TMid"].ToString()+"\">"+Base_Code.OutputText(row2["TMname"].ToString())+"</a></span>");
						level1.Append("<em><a href=\"javascript:void(0)\" onclick=\"chooseInsertByID('setu_"+row2["TMid"].ToString()+"')\">选择</a></em>");
						DataTable dt_level3 = Data_Sqlite.iData_Table("select TMid,TMGuid,TMBGuid,TMname,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMpguid='"+row2["TMGuid"].ToString()+"' and TMDelFlag='0' order by TMorder asc,TMid desc");
						if (dt_level3.Rows.Count>0){
							foreach (DataRow row3 in dt_level3.Rows){			
								level1.Append("<div class=\"tmli\">");		
								level1.Append("<span><a href=\"javascript:void(0)\" onclick=\"chooseInsertByID('setu_"+row3["TMid"].ToString()+"')\" id=\"setu_"+row3["TMid"].ToString()+"\">"+Base_Code.OutputText(row3["TMname"].ToString())+"</a></span>");
								level1.Append("<em><a href=\"javascript:void(0)\" onclick=\"chooseInsertByID('setu_"+row3["TMid"].ToString()+"')\">选择</a></em>");
								level1.Append("</div>");
							}
						}		
						level1.Append("</div>");				
					}
				}
				level1.Append("</div>");
			}
			psg.merror="";
			psg.data = level1.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		#endregion

		#region 辅助设定
		/// <summary>
		/// 编辑器大纲调出，点击调入
		/// </summary>
		public string Doc_SynopsisList(string bookguid)
		{
			// Lists volume rows (TMFlag '2', model '1') as h3 headings. Each heading is followed
			// by a ul of synopsis entries whose EAPGuid is the volume's TMGuid.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";				
			StringBuilder level1=new StringBuilder();	
			level1.Append("<div class=\"sideMenu\" style=\"margin: 0 auto\">");		
			//读取卷标题				
			string d_time="";
			string sql1 = "select TMid,TMGuid,TMname,TMBGuid,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMBGuid='"+Sql_Str(bookguid)+"'  and TMFlag='2'  and TMDelFlag='0' and TMModel='1' order by TMorder asc,TMid Asc";
			DataTable dt_level1 = Data_Sqlite.iData_Table(sql1);
			int f1 = 0;
			foreach (DataRow row1 in dt_level1.Rows) {
				level1.Append("<h3 onclick=\"DocTimeBar('"+row1["TMid"].ToString()+"')\" id=\"th3-"+row1["TMid"].ToString()+"\"><em></em>"+Base_Code.OutputText(row1["TMname"].ToString())+"</h3>");
				level1.Append("<ul id=\"timeul-"+row1["TMid"].ToString()+"\">");
				DataTable dt_synop = Data_Sqlite.iData_Table("select * From ATM_Topic_Synopsis where EAPGuid='"+row1["TMGuid"].ToString()+"' and EADelFlag='0' order by EAorder asc,EAid Asc");
				if (dt_synop.Rows.Count>0){
					foreach (DataRow rows in dt_synop.Rows){
						// Joins the non-empty parts among time, name and content with commas.
						// Example: time "T", name "N" and empty content give "T,N"; only content
						// "C" gives "C"; all three empty give an empty link.
						d_time="";
						if (Base_Code.OutputText(rows["EATime"].ToString())!="")
						{
							d_time=Base_Code.OutputText(rows["EATime"].ToString());
						}
						if (d_time!="")
						{
							if (Base_Code.OutputText(rows["EAname"].ToString())!="")
							{
								d_time=d_time+","+Base_Code.OutputText(rows["EAname"].ToString());
							}
						}else{
							d_time=Base_Code.OutputText(rows["EAname"].ToString());
						}
						if (d_time!="")
						{
							if (Base_Code.OutputText(rows["EAContent"].ToString())!="")
							{
								d_time=d_time+","+Base_Code.OutputText(rows["EAContent"].ToString());
							}
						}else{
							d_time=Base_Code.OutputText(rows["EAContent"].ToString());						
						}
						// The syn_<EAid> id on this anchor is the one chooseInsertByID looks up.
						level1.Append("<li><a href=\"javascript:void(0)\" onclick=\"chooseInsertByID('syn_"+rows["EAid"].ToString()+"')\" id=\"syn_"+rows["EAid"].ToString()+"\">"+d_time+"</a></li>");
					}
				}
				level1.Append("</ul>");
				f1 = f1 + 1;
			}
			level1.Append("</div>");	
			psg.merror="";
			psg.data = level1.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		/// <summary>
		/// 编辑器灵感调出，点击调入
		/// </summary>
		public string Doc_AfflatusList(string guid,string flag,string sword)
		{
			// guid selects outline rows by OIPGuid. A non-empty sword switches to a content search
			// and ignores flag.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";					
			StringBuilder level1=new StringBuilder();	
			string sql = "select * From ATM_Book_Outline where OIDelFlag='0'";
			sql+= " and OIPGuid='"+Sql_Str(guid)+"' ";
			if (string.IsNullOrEmpty(sword)){
				// Flag "100" means every outline type; any other value is normalised by
				// Check_intid and matched against OIFlag.
				if (Base_Code.Check_intid(flag)!="100")
				{
					sql+=" and OIFlag='"+Base_Code.Check_intid(flag)+"' ";
				}
			}else{
				sql+=" and OIContent like '%"+Sql_Str(sword)+"%' ";
			}
			sql+=" order by OIOrder asc,OIid Asc";

			DataTable dt_outline = Data_Sqlite.iData_Table(sql);
			foreach (DataRow row1 in dt_outline.Rows){
					level1.Append("<li><div class=\"pdiv\">"+DocAfflatusFlas(row1["OIFlag"].ToString())+" <a href=\"javascript:void(0)\"");
					level1.Append(" onclick=\"chooseInsertByID('out_"+row1["OIid"].ToString()+"')\" title=\"点击选择\" id=\"out_"+row1["OIid"].ToString()+"\">");
					// The null-coalescing keeps a null from OutputText from reaching Append as
					// anything but an empty string.
					level1.Append((Base_Code.OutputText(row1["OIContent"].ToString())??""));
					level1.Append("</a></div>");
					level1.Append("</li>");
			}
			psg.merror="";
			psg.data = level1.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		/// <summary>
		/// 灵感分类标签
		/// </summary>
		public string DocAfflatusFlas(string flag)
		{
			// Maps outline types 1 to 8 to coloured labels. An empty result from Check_intid gets
			// the same label as type 2, and anything else falls to the default label.
			string label = "";
			switch (Base_Code.Check_intid(flag))
			{
				case "1":
				  label = "<label style=\"background-color: #444444;\">梗概</label>";
				  break;
				case "2":
  				  label = "<label style=\"background-color: #BF00FF;\">渴望</label>";
  				  break;
				case "3":
				  label = "<label style=\"background-color: #006DD9;\">障碍</label>";
				  break;
				case "4":
				  label = "<label style=\"background-color: #008C00;\">行动</label>";
				  break;
				case "5":
				  label = "<label style=\"background-color: #D90000;\">结局</label>";
				  break;
				case "6":
				  label = "<label style=\"background-color: #B200B2;\">金句</label>";
				  break;
				case "7":
				  label = "<label style=\"background-color: #7373FF;\">伏笔</label>";
				  break;
				case "8":
				  label = "<label style=\"background-color: #FF4DFF;\">悬念</label>";
				  break;
				case "":
  				  label = "<label style=\"background-color: #BF00FF;\">渴望</label>";
  				  break;
				default:
				  label = "<label style=\"background-color: #666666;\">其它</label>";
				  break;
			}
			return label;
		}
		#endregion

		#region 历史记录
		/// <summary>
		/// 编辑器历史纪录列表
		/// </summary>
		public string Doc_HistoryList(string guid)
		{
			// Lists a topic's saved versions, newest first by THid. Each item carries delete,
			// preview and restore links that all pass the same THGuid.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";				
			StringBuilder level1=new StringBuilder();	
			string sql = "select * From ATM_Topic_History where THTopicGuid='"+Sql_Str(guid)+"' order by THid desc";
			DataTable dt_hi = Data_Sqlite.iData_Table(sql);
			level1.Append("<div class=\"chochabox\" id=\"div_history\">");
			level1.Append("<div class=\"history_data\"><ul>");
			foreach (DataRow rows in dt_hi.Rows)
			{
				level1.Append("<li id=\"hit"+rows["THGuid"].ToString()+"\">");
				// THWords is shown as stored, after the formatted save time.
				level1.Append("<div class=\"httitle\"><div class=\"httime\">"+Base_Code.FormatDate_Full(rows["THTime"].ToString())+" 字数("+rows["THWords"].ToString()+")</div>");
				level1.Append("<div class=\"htbtns\">");
				level1.Append("<a href=\"javascript:void(0)\"  onclick=\"topic_history_del('"+rows["THGuid"].ToString()+"')\">删除</a>");
				level1.Append("<a href=\"javascript:void(0)\" onclick=\"Topic_Preview('history','"+rows["THTopicGuid"].ToString()+"','"+rows["THGuid"].ToString()+"')\">预览</a>");
				level1.Append("<a href=\"javascript:void(0)\"  onclick=\"Topic_Restore('"+rows["THTopicGuid"].ToString()+"','"+rows["THGuid"].ToString()+"')\">恢复</a></div>");
				level1.Append("</div>");
				level1.Append("<div class=\"httext\">");
				// Only the remark is shown, cut to 250 by Text_Cut. The version text itself stays
				// in the file.
				level1.Append((Base_Code.Text_Cut(Base_Code.OutputText(rows["THRemark"].ToString()),250)??""));
				level1.Append("</div>");
				level1.Append("</li>");
			}	
			level1.Append("</ul></div></div>");			
			psg.merror="";
			psg.data = level1.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		/// <summary>
		/// 把章节预览
		/// </summary>
		public string Perview_Topic(string guid,string hisd_guid,string flag)
		{
			// With flag "history", returns the saved file's text for hisd_guid and ignores guid.
			// Otherwise returns the topic's current content for guid, in a single paragraph
			// without the trailing empty paragraphs that Topic_Show adds.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";	
			string c_content="";
			try{
				string sql="";
				DataRow d_row=null;				
				if (flag=="history")
				{					
					// An unknown history guid gives msg 1 rather than 1000.
					if (Data_Sqlite.iData_Count("ATM_Topic_History where THGuid='"+Sql_Str(hisd_guid)+"'")== true)
					{
						sql="select * From ATM_Topic_History where THGuid='"+Sql_Str(hisd_guid)+"'";
						d_row=Data_Sqlite.iData_Row(sql);
						string path=d_row["THFilePath"].ToString();				
						// The file is read as UTF-8 and returned unchanged, without OutputText. A
						// missing file throws, and the catch turns that into msg 1000.
						FileStream fs=new FileStream(path,FileMode.Open);
						StreamReader read= new StreamReader(fs,System.Text.Encoding.UTF8);
						c_content = read.ReadToEnd();
						read.Close();
						fs.Close();		
					}else{
						psg.msg = 1;
						psg.merror="没有该数据。";						
					}					
				}else{
					sql="select * From ATM_Topic where AMGuid='"+Sql_Str(guid)+"'";
					d_row=Data_Sqlite.iData_Row(sql);
					c_content = "<p>"+Base_Code.OutputText(d_row["AMContent"].ToString())+"</p>";					
				}	
			}catch{
				psg.msg = 1000;
				psg.merror="数据错误。";
			}
			psg.data= c_content.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		/// <summary>
		/// 读取历史记录内容以恢复
		/// </summary>
		public string Topic_Restore(string guid,string hisd_guid)
		{
			// Only reads the history file and returns its text; the topic row is not changed by
			// this method. Result codes match Perview_Topic: 1 for an unknown guid and 1000 for
			// any exception.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";	
			string c_content="";
			try{
				string sql="";
				DataRow d_row=null;				
				if (Data_Sqlite.iData_Count("ATM_Topic_History where THGuid='"+Sql_Str(hisd_guid)+"'")== true)
				{
					sql="select * From ATM_Topic_History where THGuid='"+Sql_Str(hisd_guid)+"'";
					d_row=Data_Sqlite.iData_Row(sql);
					string path=d_row["THFilePath"].ToString();				
					FileStream fs=new FileStream(path,FileMode.Open);
					StreamReader read= new StreamReader(fs,System.Text.Encoding.UTF8);
					c_content = read.ReadToEnd();
					read.Close();
					fs.Close();		
				}else{
					psg.msg = 1;
					psg.merror="没有该数据。";						
				}				
			}catch{
				psg.msg = 1000;
				psg.merror="数据错误。";
			}
			psg.data= c_content.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		/// <summary>
		/// 删除历史记录
		/// </summary>
		public string Topic_History_Del(string guid)
		{
			// Removes a history version's file and then its row. data is always an empty string
			// here.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";	
			string c_content="";
			try{
				string sql="";
				DataRow d_row=null;
				if (Data_Sqlite.iData_Count("ATM_Topic_History where THGuid='"+Sql_Str(guid)+"'")== true)
				{
					sql="select * From ATM_Topic_History where THGuid='"+Sql_Str(guid)+"'";
					d_row=Data_Sqlite.iData_Row(sql);		
					string path=d_row["THFilePath"].ToString();	
					// A failed file delete is swallowed, so the row is still removed when the file
					// is already gone.
					try{
						File.Delete(path);	
					}catch{
						
					}
					Data_Sqlite.iData_Update("Delete From ATM_Topic_History where THGuid='"+Sql_Str(guid)+"'");
				}else{
					psg.msg = 1;
					psg.merror="没有该数据。";						
				}				
			}catch{
				psg.msg = 1000;
				psg.merror="数据错误。";
			}
			psg.data= c_content.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		#endregion
	
		#region 天地人工具
		/// <summary>
		/// 创作工具
		/// </summary>
		public string Exchange_Box()
		{
			// Wraps the HTML built by Api_Topic_Html.Exchange_Box_Html in the usual envelope.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";
			Api_Topic_Html aapi=new Api_Topic_Html();	
			string s_content=aapi.Exchange_Box_Html();	
			psg.data = s_content.ToString();
			return JsonConvert.SerializeObject(psg);
		}
		/// <summary>
		/// 排版工具
		/// </summary>
		public string Exchange_Word(string t_flag,string t_content)
		{
			// Applies every enabled (SVFlag '1') word rule in SVid order, wrapping each
			// replacement in an ins element with class docheigh. Flag "1" substitutes
			// SVReplacenWord and any other flag substitutes SVSenPinyin.
			Public_Msg psg=new Public_Msg();
			psg.msg = 0;
			psg.merror="";	
			try{
				string sql="";
				sql="select * From ATM_Sensitive where SVFlag='1' order by SVid asc";
				DataTable dt = Data_Sqlite.iData_Table(sql);
				foreach (DataRow row1 in dt.Rows)
				{
					if (t_flag=="1")
					{
						// Example with flag "1", word "A" and replacement "B": "xAy" becomes
						// "x<ins class=\"docheigh\">B</ins>y". Later rules run on the already
						// replaced text, and an empty SVSenWord makes string.Replace throw, which
						// ends in msg 1000.
						t_content=t_content.Replace(row1["SVSenWord"].ToString(),"<ins class=\"docheigh\">"+row1["SVReplacenWord"].ToString()+"</ins>");
					}else{
						t_content=t_content.Replace(row1["SVSenWord"].ToString(),"<ins class=\"docheigh\">"+row1["SVSenPinyin"].ToString()+"</ins>");
					}
				}
				psg.msg = 0;
				psg.data= t_content.ToString();
			}catch{
				psg.msg = 1000;
				psg.merror="数据错误。";
			}			
			return JsonConvert.SerializeObject(psg);
		}
		/// <summary>
		/// 排版格式化
		/// </summary>
		public string Doc_Format_Api(string tcontent)
		{
			// Returns plain HTML paragraphs. Line breaks, p tags and br tags all become the '›'
			// marker, the text is split on it, and each non-empty piece is trimmed and wrapped in
			// p. Example: "a\r\nb<br/>c" becomes "a›b›c" and then "<p>a</p><p>b</p><p>c</p>",
			// followed by two empty paragraphs.
			StringBuilder sc = new StringBuilder();		
			string s = tcontent.Replace("\r\n","›");
			s = Doc_Format(s);
			s = s.ToString().Trim();
			// Only these exact spellings are turned into the marker; a mixed-case tag such as
			// "<Br>" is left as text.
			s = s.Replace("<p>", "›");
			s = s.Replace("<br>", "›");
			s = s.Replace("</p>", "›");
			s = s.Replace("<P>", "›");
			s = s.Replace("<BR>", "›");
			s = s.Replace("</P>", "›");
			string[] strs;	
			strs = s.Split('›');
			for (int nan1 = 0; nan1 < strs.Length; nan1++)
			{
			    // The emptiness check runs before Trim, so a piece holding only spaces still
			    // produces an empty "<p></p>".
			    if (!string.IsNullOrEmpty(strs[nan1]))
			    {
			       sc.Append("<p>"+strs[nan1].Trim() + "</p>");
			    }
			}
			sc.Append("<p><br></p>");
			sc.Append("<p><br></p>");
			return sc.ToString();
		}
		//格式化
		public static string Doc_Format(string htmlcontent)
		{
			// Lazy match: each script block, up to its own </script>, becomes one paragraph break;
			// normal text between two script blocks stays.
			Regex sc = new Regex(@"<script[\s\S]+?</script *>", RegexOptions.IgnoreCase);
			// Needs at least one character after "br", so it catches "<br/>" or "<br class=x>",
			// while a bare "<br>" is left for Doc_Format_Api to split on.
			Regex ey = new Regex(@"\<br[^\>]+\>", RegexOptions.IgnoreCase);
			// Turns any tag that starts with "<p" and has more characters, such as "<p class=x>"
			// or "<pre>", into a bare "<p>".
			Regex py = new Regex(@"\<p[^\>]+\>", RegexOptions.IgnoreCase);
			Regex di = new Regex(@"\<div[^\>]+\>", RegexOptions.IgnoreCase);
			//过滤所有标签
			Regex hf = new Regex(@"</?(?!div|br|/?p)[^>]*>", RegexOptions.IgnoreCase);
			// Script blocks go first, while their text is still bounded by the script tags; the
			// tag filter below would otherwise drop only the tags and leave the script body as
			// text.
			htmlcontent = sc.Replace(htmlcontent, "›");
			htmlcontent = ey.Replace(htmlcontent, "›");
			htmlcontent = py.Replace(htmlcontent, "<p>");
			htmlcontent = di.Replace(htmlcontent, "<div>");
			// Removes every tag whose name does not start with div, br or p, in both opening and
			// closing forms, and keeps its inner text. Example: "<b>x</b>" becomes "x".
			htmlcontent = hf.Replace(htmlcontent, "");
			// After normalisation, div boundaries become paragraph markers just like br.
			htmlcontent = htmlcontent.Replace("<div>","›");
			htmlcontent = htmlcontent.Replace("</div>","›");
			htmlcontent = htmlcontent.Replace("<DIV>","›");
			htmlcontent = htmlcontent.Replace("</DIV>","›");		
			// These entities are removed outright, not turned into spaces, so words joined only by
			// &nbsp; end up run together.
			htmlcontent = htmlcontent.Replace("&nbsp;","");
			htmlcontent = htmlcontent.Replace("&ensp;","");
			htmlcontent = htmlcontent.Replace("&emsp;","");
			htmlcontent = htmlcontent.Replace("&thinsp;","");
			return htmlcontent;
		}

		/// <summary>
		/// SQL字符串转义
		/// </summary>
		private static string Sql_Str(string value)
		{
			// Doubles each single quote so the value stays inside a '...' SQL literal; for
			// example, O'Neil becomes O''Neil. A null is returned as null, which concatenation
			// renders as empty.
			if (value == null){
				return value;
			}
			return value.Replace("'","''");
		}

		/// <summary>
		/// 单引号脚本字符串参数（位于HTML属性内）
		/// </summary>
		private static string Js_Attr(string value)
		{
			// Backslashes are escaped first so the backslashes added for quotes and line breaks
			// are not doubled, and the result is then HTML-encoded for the attribute. Example: a'b
			// becomes a\'b and then a\&#39;b, which the browser decodes back to a\'b so the script
			// reads a'b. A null value throws.
			return WebUtility.HtmlEncode(value.Replace("\\","\\\\").Replace("'","\\'").Replace("\r","\\r").Replace("\n","\\n"));
		}

		#endregion
        #endregion
    }
}
