#pragma warning disable 1591

namespace Welletec.GARVANEX.RepoUtility.Pages.PartialView
{
    #line hidden
    using System;
    using System.Text.Encodings.Web;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line default
#line hidden
#nullable restore
#line 2 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
using Welletec.GARVANEX.Common;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
using Welletec.GARVANEX.RepoUtility.StaticClasses;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
using System.IO;

#line default
#line hidden
#nullable disable
    
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Pages/PartialView/_RepoFileView.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Pages_PartialView__RepoFileView : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<_RepoFileViewModel>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n<div>\r\n");
#nullable restore
#line 7 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
      if (Model.IsAvailable)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("        <table class=\"table \">\r\n");
#nullable restore
#line 10 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
             var count = 0;
            foreach (var file in Model.Files)
            {
                string ver = String.IsNullOrEmpty(file.Version?.ToString()) ? "" : $"({file.Version})";
                string fileOrPackage = $"{file.Name} {ver}";
                string packageName = file.PackageName;
                string collapsId = "col" + count;
                string fileHash = file.ShareFilePath.GetHashCode().ToString();
                string hidePath = "";
                if (file.Type == StorageItemType.AutoupdatePackage)
                    fileOrPackage = file.MspName();
                if (!Model.IsShowPath)
                    hidePath = "hide-path";

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\r\n                        <td style=\"padding:0px\">\r\n                            <div class=\"card \"");
            BeginWriteAttribute("id", " id=\"", 1068, "\"", 1080, 1);
#nullable restore
#line 28 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 1073, fileHash, 1073, 7, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                <div class=\"card-header \" data-bs-toggle=\"collapse\" data-bs-target=\"#");
#nullable restore
#line 29 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                       Write(collapsId);

#line default
#line hidden
#nullable disable
            WriteLiteral("\"");
            BeginWriteAttribute("title", " title=\"", 1189, "\"", 1214, 1);
#nullable restore
#line 29 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 1197, file.Description, 1197, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                    \r\n                                    <div");
            BeginWriteAttribute("class", " class=\"", 1296, "\"", 1304, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                    <!--\r\n                                        <button class=\"info-button\"\r\n                                                style=\"border: 0; background: transparent; cursor: pointer; color: blue; height: 32px; width: 32px; font-size: xx-large; line-height: 0;\"\r\n                                                onclick=\"ShowPackageDetails(this, \'.card\', \'a.filePath\', event)\">\r\n                                            ⓘ\r\n                                        </button>\r\n                                    -->\r\n                                        <span style=\"margin-inline: 1%; \">\r\n                                            ");
#nullable restore
#line 40 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                       Write(fileOrPackage);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                                        </span>\r\n");
#nullable restore
#line 42 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                        if (Model.IsNeedPackageName)
                                        {
                                            if (file.PackageName == Model.DefaultPackageName)
                                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                <span");
            BeginWriteAttribute("style", " style=\"", 2345, "\"", 2353, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                    [\r\n                                                </span>\r\n                                                <span class=\"pacName\" style=\"font-style: italic; \">\r\n                                                    ");
#nullable restore
#line 48 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                               Write(packageName);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                                                </span>\r\n                                                <span");
            BeginWriteAttribute("style", " style=\"", 2746, "\"", 2754, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                    ]\r\n                                                </span >\r\n");
#nullable restore
#line 57 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                            }
                                            else
                                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                <span");
            BeginWriteAttribute("style", " style=\"", 3068, "\"", 3076, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                    [\r\n                                                </span>\r\n                                                <span class=\"pacName\"");
            BeginWriteAttribute("style", " style=\"", 3261, "\"", 3269, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                    ");
#nullable restore
#line 65 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                               Write(packageName);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                                                </span>\r\n                                                <span");
            BeginWriteAttribute("style", " style=\"", 3449, "\"", 3457, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                    ]\r\n                                                </span>\r\n");
#nullable restore
#line 72 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                            }
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    </div>\r\n                                </div>\r\n                                <div class=\"card-body collapse\"");
            BeginWriteAttribute("id", " id=\"", 3810, "\"", 3818, 1);
#nullable restore
#line 75 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 3815, collapsId, 3815, 3, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                    <div class=\"row\">\r\n                                        <div class=\"col-10\">\r\n                                            <table class=\"table-sm custom\" style=\"width: 100%\">\r\n");
#nullable restore
#line 80 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  if (Guid.Empty.Equals(file.ProductCode) == false)
                                                  {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <tr>\r\n                                                        <td> Код продукта: </td>\r\n                                                        <td> ");
#nullable restore
#line 83 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                        Write(file.ProductCode);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </td>\r\n                                                    </tr>\r\n                                                    <tr>\r\n                                                        <td> Код пакета: </td>\r\n                                                        <td>");
#nullable restore
#line 86 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                       Write(file.PackageCode);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </td>\r\n                                                    </tr>\r\n");
#nullable restore
#line 88 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  }
                                                  else if (Guid.Empty.Equals(file.UpgradeCode) == false)
                                                  {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <tr>\r\n                                                        <td> Код обновления: </td>\r\n                                                        <td> ");
#nullable restore
#line 91 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                        Write(file.UpgradeCode);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </td>\r\n                                                    </tr>\r\n                                                    <tr>\r\n                                                        <td> Целевая версия: </td>\r\n                                                        <td> ");
#nullable restore
#line 94 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                        Write(file.TargetVersion);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </td>\r\n                                                    </tr>\r\n");
#nullable restore
#line 96 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                                                <tr");
            BeginWriteAttribute("class", " class=\"", 5624, "\"", 5638, 1);
#nullable restore
#line 98 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 5632, hidePath, 5632, 6, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                    <td>\r\n                                                        Расположение:\r\n                                                    </td>\r\n                                                    <td>\r\n                                                        <a href=\"#\"\r\n                                                           onclick=\"downloadFile2(this, \'div.row\', \'a.filePath\')\"\r\n                                                           style=\"text-decoration: none\"");
            BeginWriteAttribute("title", "\r\n                                                           title=\"", 6160, "\"", 6266, 4);
            WriteAttributeValue("", 6228, "Скачать", 6228, 7, true);
            WriteAttributeValue(" ", 6235, "один", 6236, 5, true);
            WriteAttributeValue(" ", 6240, "файл:", 6241, 6, true);
#nullable restore
#line 109 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue(" ", 6246, file.ShareFilePath, 6247, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                                                           class=\"filePath\">\r\n\r\n");
            WriteLiteral("                                                            ");
#nullable restore
#line 113 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                       Write(file.ShareFilePath);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                                                        </a>\r\n\r\n                                                    </td>\r\n                                                </tr>\r\n");
#nullable restore
#line 118 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  if (Path.GetExtension(file.ShareFilePath) == ".msi")
                                                  {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <tr>\r\n                                                        <td colspan=\"2\">\r\n                                                            <div class=\"px-2 my-1 pathRoot\" style=\"border-color: lightgray; border-style:solid; border-width: 0.5px; \">\r\n                                                                <div class=\"form-check\">\r\n");
#nullable restore
#line 123 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                      string chekedAuMsi = file.AutoUpdate ? "checked" : string.Empty;

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                        <input class=\"form-check-input\" type=\"checkbox\"");
            BeginWriteAttribute("id", " id=\"", 7722, "\"", 7735, 2);
            WriteAttributeValue("", 7727, "aumsi_", 7727, 6, true);
#nullable restore
#line 124 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 7733, count, 7733, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 7736, "\"", 7766, 3);
            WriteAttributeValue("", 7746, "ShowAccept(\'#ac_", 7746, 16, true);
#nullable restore
#line 124 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 7762, count, 7762, 2, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 7764, "\')", 7764, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 124 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                                               Write(chekedAuMsi);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n                                                                        <label class=\"form-check-label\"");
            BeginWriteAttribute("for", " for=\"", 7882, "\"", 7896, 2);
            WriteAttributeValue("", 7888, "aumsi_", 7888, 6, true);
#nullable restore
#line 125 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 7894, count, 7894, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">Автоматически устанавливать исправления для этого продукта</label>\r\n");
            WriteLiteral("                                                                </div>\r\n                                                                <div style=\"text-align: end; display: none\"");
            BeginWriteAttribute("id", " id=\"", 8216, "\"", 8226, 2);
            WriteAttributeValue("", 8221, "ac_", 8221, 3, true);
#nullable restore
#line 129 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 8224, count, 8224, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                                    <a href=\"#\"");
            BeginWriteAttribute("onclick", "\r\n                                                                       onclick=\"", 8309, "\"", 8450, 6);
            WriteAttributeValue("", 8391, "SetAutoInstall(this,", 8391, 20, true);
            WriteAttributeValue(" ", 8411, "\'div.card\',", 8412, 12, true);
            WriteAttributeValue(" ", 8423, "\'a.filePath\',", 8424, 14, true);
            WriteAttributeValue(" ", 8437, "\'#aumsi_", 8438, 9, true);
#nullable restore
#line 132 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 8446, count, 8446, 2, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8448, "\')", 8448, 2, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                       style=\"margin-inline: 10px; text-decoration: none\"");
            BeginWriteAttribute("title", "\r\n                                                                       title=\"", 8574, "\"", 8654, 0);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                       \r\n                                                                       >\r\n                                                                        Применить\r\n                                                                    </a>\r\n                                                                </div>\r\n                                                            </div>\r\n                                                        </td>\r\n                                                    </tr>\r\n");
#nullable restore
#line 143 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  }
                                                  else if (Path.GetExtension(file.ShareFilePath) == ".msp")
                                                  {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <tr>\r\n                                                        <td colspan=\"2\">\r\n                                                            <div class=\"px-2 my-1 pathRoot\" style=\"border-color: lightgray; border-style:solid; border-width: 0.5px; \">\r\n                                                                <div class=\"form-check\">\r\n");
#nullable restore
#line 148 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                      string chekedAuMsp = file.AutoInstall ? "checked" : string.Empty;

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                        <input class=\"form-check-input\" type=\"checkbox\"");
            BeginWriteAttribute("id", " id=\"", 10155, "\"", 10168, 2);
            WriteAttributeValue("", 10160, "aumsp_", 10160, 6, true);
#nullable restore
#line 149 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 10166, count, 10166, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 10169, "\"", 10199, 3);
            WriteAttributeValue("", 10179, "ShowAccept(\'#ac_", 10179, 16, true);
#nullable restore
#line 149 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 10195, count, 10195, 2, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10197, "\')", 10197, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 149 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                                               Write(chekedAuMsp);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n                                                                        <label class=\"form-check-label\"");
            BeginWriteAttribute("for", " for=\"", 10315, "\"", 10329, 2);
            WriteAttributeValue("", 10321, "aumsp_", 10321, 6, true);
#nullable restore
#line 150 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 10327, count, 10327, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">Автоматически установить это исправление</label>\r\n");
            WriteLiteral("                                                                </div>\r\n                                                                <div style=\"text-align: end; display: none\"");
            BeginWriteAttribute("id", " id=\"", 10631, "\"", 10641, 2);
            WriteAttributeValue("", 10636, "ac_", 10636, 3, true);
#nullable restore
#line 154 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 10639, count, 10639, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                                    <a href=\"#\"");
            BeginWriteAttribute("onclick", "\r\n                                                                       onclick=\"", 10724, "\"", 10865, 6);
            WriteAttributeValue("", 10806, "SetAutoInstall(this,", 10806, 20, true);
            WriteAttributeValue(" ", 10826, "\'div.card\',", 10827, 12, true);
            WriteAttributeValue(" ", 10838, "\'a.filePath\',", 10839, 14, true);
            WriteAttributeValue(" ", 10852, "\'#aumsp_", 10853, 9, true);
#nullable restore
#line 157 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 10861, count, 10861, 2, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10863, "\')", 10863, 2, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                       style=\"margin-inline: 10px; text-decoration: none\"");
            BeginWriteAttribute("title", "\r\n                                                                       title=\"", 10989, "\"", 11069, 0);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                       \r\n                                                                       >\r\n                                                                        Применить\r\n                                                                    </a>\r\n                                                                </div>\r\n                                                            </div>\r\n                                                        </td>\r\n                                                    </tr>\r\n");
#nullable restore
#line 168 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  }

#line default
#line hidden
#nullable disable
#nullable restore
#line 170 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                   int autoUpdateCounter = 0;
                                                  foreach (var autoUpdateFile in file.Children)
                                                  {
                                                      if (!string.IsNullOrEmpty(autoUpdateFile.ShareFilePath))
                                                      {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                            <tr>\r\n                                                                <td colspan=\"2\">\r\n");
#nullable restore
#line 175 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                     string fileName = autoUpdateFile.Name;
                                                                    string backgroundColor = "transparent";
                                                                    if (autoUpdateFile.Type == StorageItemType.AutoupdatePackage) 
                                                                        fileName = autoUpdateFile.MspName();
                                                                    if (autoUpdateFile.IsArchive) 
                                                                    {
                                                                        backgroundColor = "#55555511";
                                                                        fileName += " (В архиве)";
                                                                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                    <div class=\"px-2 my-1 pathRoot\"");
            BeginWriteAttribute("style", " style=\"", 13387, "\"", 13491, 8);
            WriteAttributeValue("", 13395, "border-color:", 13395, 13, true);
            WriteAttributeValue(" ", 13408, "lightgray;", 13409, 11, true);
            WriteAttributeValue(" ", 13419, "border-style:solid;", 13420, 20, true);
            WriteAttributeValue(" ", 13439, "border-width:", 13440, 14, true);
            WriteAttributeValue(" ", 13453, "0.5px;", 13454, 7, true);
            WriteAttributeValue(" ", 13460, "background-color:", 13461, 18, true);
#nullable restore
#line 178 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue(" ", 13478, backgroundColor, 13479, 11, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue(" ", 13490, "", 13491, 1, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                                        <ul>\r\n                                                                            <li>\r\n                                                                                <span> Исправление: </span>\r\n                                                                                <span> ");
#nullable restore
#line 182 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                 Write(fileName);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </span>\r\n                                                                            </li>\r\n                                                                            <li>\r\n                                                                                <span> Расположение: </span>\r\n                                                                                <a href=\"#\"\r\n                                                                                   onclick=\"downloadFile2(this, \'div.pathRoot\', \'span.filePath\')\"\r\n                                                                                   style=\"margin-inline: 10px; text-decoration: none\"");
            BeginWriteAttribute("title", "\r\n                                                                                   title=\"", 14519, "\"", 14650, 4);
            WriteAttributeValue("", 14611, "Скачать", 14611, 7, true);
            WriteAttributeValue(" ", 14618, "один", 14619, 5, true);
            WriteAttributeValue(" ", 14623, "файл:", 14624, 6, true);
#nullable restore
#line 189 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue(" ", 14629, autoUpdateFile.ShareFilePath, 14630, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                                                    <span class=\"filePath\"> ");
#nullable restore
#line 190 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                      Write(autoUpdateFile.ShareFilePath);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </span>\r\n                                                                                </a>\r\n                                                                            </li>\r\n                                                                        </ul>\r\n                                                                        <div class=\"px-2 my-1 \" style=\"border-color: lightgray; border-style:solid; border-width: 0.5px; \">\r\n                                                                            <div class=\"form-check\">\r\n");
#nullable restore
#line 195 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                  string autoUpdateChecked = autoUpdateFile.AutoInstall ? "checked" : string.Empty;

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                                    <input class=\"form-check-input\" type=\"checkbox\"");
            BeginWriteAttribute("id", " id=\"", 15678, "\"", 15695, 3);
            WriteAttributeValue("", 15683, "auchmsp_", 15683, 8, true);
#nullable restore
#line 196 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 15691, count, 15691, 2, false);

#line default
#line hidden
#nullable disable
#nullable restore
#line 196 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 15693, autoUpdateCounter, 15693, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 15696, "\"", 15730, 4);
            WriteAttributeValue("", 15706, "ShowAccept(\'#acch_", 15706, 18, true);
#nullable restore
#line 196 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 15724, count, 15724, 2, false);

#line default
#line hidden
#nullable disable
#nullable restore
#line 196 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 15726, autoUpdateCounter, 15726, 2, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 15728, "\')", 15728, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 196 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                                                              Write(autoUpdateChecked);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n                                                                                    <label class=\"form-check-label\"");
            BeginWriteAttribute("for", " for=\"", 15858, "\"", 15876, 3);
            WriteAttributeValue("", 15864, "auchmsp_", 15864, 8, true);
#nullable restore
#line 197 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 15872, count, 15872, 2, false);

#line default
#line hidden
#nullable disable
#nullable restore
#line 197 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 15874, autoUpdateCounter, 15874, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">Автоматически установить это исправление</label>\r\n");
            WriteLiteral("                                                                            </div>\r\n                                                                            <div style=\"text-align: end; display: none\"");
            BeginWriteAttribute("id", " id=\"", 16214, "\"", 16228, 3);
            WriteAttributeValue("", 16219, "acch_", 16219, 5, true);
#nullable restore
#line 201 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 16224, count, 16224, 2, false);

#line default
#line hidden
#nullable disable
#nullable restore
#line 201 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 16226, autoUpdateCounter, 16226, 2, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                                                <a href=\"#\"");
            BeginWriteAttribute("onclick", "\r\n                                                                                   onclick=\"", 16323, "\"", 16487, 7);
            WriteAttributeValue("", 16417, "SetAutoInstall(this,", 16417, 20, true);
            WriteAttributeValue(" ", 16437, "\'div.pathRoot\',", 16438, 16, true);
            WriteAttributeValue(" ", 16453, "\'span.filePath\',", 16454, 17, true);
            WriteAttributeValue(" ", 16470, "\'#auchmsp_", 16471, 11, true);
#nullable restore
#line 204 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 16481, count, 16481, 2, false);

#line default
#line hidden
#nullable disable
#nullable restore
#line 204 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue("", 16483, autoUpdateCounter, 16483, 2, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 16485, "\')", 16485, 2, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                                   style=\"margin-inline: 10px; text-decoration: none\"");
            BeginWriteAttribute("title", "\r\n                                                                                   title=\"", 16623, "\"", 16715, 0);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                               \r\n                                                                                   >\r\n                                                                                    Применить\r\n                                                                                </a>\r\n                                                                            </div>\r\n                                                                        </div>\r\n                                                                        <div style=\"text-align: end\">\r\n");
#nullable restore
#line 214 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                              string deleteMessage = "Файл [" + autoUpdateFile.Name + "]";
                                                                            string remove = "false";
                                                                            string packType = RUCommonFunc.GetImutableDir(Model.RepositoryPath, autoUpdateFile.ShareFilePath);
                                                                            if (autoUpdateFile.PackageName != Model.DefaultPackageName && packType != "Hotfix" && !string.IsNullOrEmpty(packType))
                                                                            {
                                                                                deleteMessage = $"Пакет [{autoUpdateFile.PackageName}] содержащий [{autoUpdateFile.Name}]";
                                                                                remove = "true";
                                                                            }
                                                                            deleteMessage += " будет удален без возможности востановления.";
                                                                            

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                                <a href=\"#\"");
            BeginWriteAttribute("onclick", "\r\n                                                                                   onclick=\"", 18656, "\"", 18825, 8);
            WriteAttributeValue("", 18750, "RemoveFile(this,", 18750, 16, true);
            WriteAttributeValue(" ", 18766, "\'div.pathRoot\',", 18767, 16, true);
            WriteAttributeValue(" ", 18782, "\'span.filePath\',", 18783, 17, true);
            WriteAttributeValue(" ", 18799, 
#nullable restore
#line 223 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                                   remove

#line default
#line hidden
#nullable disable
            , 18800, 12, false);
            WriteAttributeValue("", 18812, ",", 18812, 1, true);
            WriteAttributeValue(" ", 18813, "\'", 18814, 2, true);
            WriteAttributeValue("", 18815, 
#nullable restore
#line 223 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                                            JavaScriptEncoder.Default.Encode(deleteMessage)

#line default
#line hidden
#nullable disable
            , 18815, 8, false);
            WriteAttributeValue("", 18823, "\')", 18823, 2, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                                   style=\"margin-inline: 10px; color:red; text-decoration: none\"");
            BeginWriteAttribute("title", "\r\n                                                                                   title=\"", 18972, "\"", 19105, 3);
            WriteAttributeValue("", 19064, "Удалить", 19064, 7, true);
            WriteAttributeValue(" ", 19071, "исправление:", 19072, 13, true);
#nullable restore
#line 225 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue(" ", 19084, autoUpdateFile.ShareFilePath, 19085, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                                                    Удалить\r\n                                                                                </a>\r\n");
            WriteLiteral("                                                                        </div>\r\n                                                                    </div>\r\n                                                                </td>\r\n                                                            </tr>\r\n");
#nullable restore
#line 235 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                      }
                                                      autoUpdateCounter++;
                                                  }

#line default
#line hidden
#nullable disable
#nullable restore
#line 237 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                    
                                                  foreach (var scenarioFile in file.Scenarios)
                                                  {
                                                      if (!string.IsNullOrEmpty(scenarioFile.ShareFilePath))
                                                      {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                        <tr>\r\n                                                            <td colspan=\"2\">\r\n                                                                <div class=\"px-2 my-1 pathRoot\" style=\"border-color: lightgray; border-style:solid; border-width: 0.5px; \">\r\n                                                                    <ul>\r\n                                                                        <li>\r\n");
#nullable restore
#line 242 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                             if (scenarioFile.Type == Welletec.GARVANEX.Common.StorageItemType.Transform)
                                                                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                                <span> Файл трансформации: </span>\r\n");
#nullable restore
#line 244 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                            }
                                                                            else if (scenarioFile.Type == Welletec.GARVANEX.Common.StorageItemType.Scenario)
                                                                            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                                <span> Файл сценария: </span>\r\n");
#nullable restore
#line 247 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                            \r\n                                                                            <span> ");
#nullable restore
#line 250 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                              Write(scenarioFile.Name);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </span>\r\n                                                                        </li>\r\n                                                                        <li>\r\n                                                                            <span> Расположение: </span>\r\n                                                                            <a href=\"#\"\r\n                                                                               onclick=\"downloadFile2(this, \'div.pathRoot\', \'span.filePath\')\"\r\n                                                                               style=\"margin-inline: 10px; text-decoration: none\"");
            BeginWriteAttribute("title", "\r\n                                                                               title=\"", 23041, "\"", 23168, 4);
            WriteAttributeValue("", 23129, "Скачать", 23129, 7, true);
            WriteAttributeValue(" ", 23136, "один", 23137, 5, true);
            WriteAttributeValue(" ", 23141, "файл:", 23142, 6, true);
#nullable restore
#line 259 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue(" ", 23147, scenarioFile.ShareFilePath, 23148, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                                                <span class=\"filePath\"> ");
#nullable restore
#line 260 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                      Write(scenarioFile.ShareFilePath);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </span>\r\n                                                                            </a>\r\n                                                                        </li>\r\n                                                                    </ul>\r\n                                                                    <div style=\"text-align: end\">\r\n");
#nullable restore
#line 265 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                          string deleteMessage = "Файл [" + scenarioFile.Name + "]";
                                                                        string remove = "false";
                                                                        deleteMessage += " будет удален без возможности востановления.";
                                                                        

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                            <a href=\"#\"");
            BeginWriteAttribute("onclick", "\r\n                                                                               onclick=\"", 24718, "\"", 24883, 8);
            WriteAttributeValue("", 24808, "RemoveFile(this,", 24808, 16, true);
            WriteAttributeValue(" ", 24824, "\'div.pathRoot\',", 24825, 16, true);
            WriteAttributeValue(" ", 24840, "\'span.filePath\',", 24841, 17, true);
            WriteAttributeValue(" ", 24857, 
#nullable restore
#line 271 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                               remove

#line default
#line hidden
#nullable disable
            , 24858, 12, false);
            WriteAttributeValue("", 24870, ",", 24870, 1, true);
            WriteAttributeValue(" ", 24871, "\'", 24872, 2, true);
            WriteAttributeValue("", 24873, 
#nullable restore
#line 271 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                                        JavaScriptEncoder.Default.Encode(deleteMessage)

#line default
#line hidden
#nullable disable
            , 24873, 8, false);
            WriteAttributeValue("", 24881, "\')", 24881, 2, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                               style=\"margin-inline: 10px;color:red; text-decoration: none;\"");
            BeginWriteAttribute("title", "\r\n                                                                               title=\"", 25026, "\"", 25162, 4);
            WriteAttributeValue("", 25114, "Удалить", 25114, 7, true);
            WriteAttributeValue(" ", 25121, "файл", 25122, 5, true);
            WriteAttributeValue(" ", 25126, "трансформации:", 25127, 15, true);
#nullable restore
#line 273 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue(" ", 25141, scenarioFile.ShareFilePath, 25142, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                                                Удалить\r\n                                                                            </a>\r\n");
            WriteLiteral("                                                                    </div>\r\n                                                                </div>\r\n                                                            </td>\r\n                                                        </tr>\r\n");
#nullable restore
#line 283 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                      }
                                                  }

#line default
#line hidden
#nullable disable
#nullable restore
#line 285 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                   
                                                  if (!string.IsNullOrEmpty(file.Description))
                                                  {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <tr>\r\n                                                        <td colspan=\"2\">\r\n                                                            <div class=\"px-2 my-1 pathRoot\" style=\"border-color: lightgray; border-style:solid; border-width: 0.5px; \">\r\n                                                                <ul>\r\n                                                                    <li>\r\n");
#nullable restore
#line 290 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                         string description = String.Empty;
                                                                        

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                                        <span > Описание: </span>\r\n                                                                        <br />\r\n                                                                        <pre> ");
#nullable restore
#line 293 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                          Write(file.Description);

#line default
#line hidden
#nullable disable
            WriteLiteral(" </pre>\r\n                                                                    </li>\r\n                                                                </ul>\r\n                                                            </div>\r\n                                                        </td>\r\n                                                    </tr>\r\n");
#nullable restore
#line 299 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                            </table>\r\n                                        </div>\r\n                                        <div class=\"col-2\">\r\n                                            <ul>\r\n                                                <li>\r\n                                                    <a href=\"#\" onclick=\"ShowPackageDetails(this, \'.card\', \'a.filePath\')\"> Информация </a>\r\n                                                </li>\r\n");
#nullable restore
#line 306 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  if (Path.GetExtension(file.ShareFilePath) == ".msi")
                                                  {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <li>\r\n                                                        <a href=\"#\" data-bs-toggle=\"modal\" data-bs-target=\"#addFile\" onclick=\"SetInputAccept(\'.mst, .scn\',true), SetParent(this, \'a.filePath\')\"> Добавить файл </a>\r\n                                                    </li>\r\n");
#nullable restore
#line 309 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  }

#line default
#line hidden
#nullable disable

#nullable restore
#line 311 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  if (file.IsArchive)
                                                  {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <li>\r\n                                                        <a href=\"#\" onclick=\"moveToFromArchiv(this, \'div.row\', \'a.filePath\', false)\"> Перенести из архива </a>\r\n                                                    </li>\r\n");
#nullable restore
#line 314 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  }
                                                  else if (file.Type == Welletec.GARVANEX.Common.StorageItemType.Package || file.Type == Welletec.GARVANEX.Common.StorageItemType.AutoupdatePackage)
                                                  {
                                                      if (RUCommonFunc.GetFilePathDepth(Model.RepositoryPath, file.ShareFilePath) > 0)
                                                      {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                        <li>\r\n                                                            <a href=\"#\" onclick=\"moveToFromArchiv(this, \'div.row\', \'a.filePath\', true)\"> Перенести в архив </a>\r\n                                                        </li>\r\n");
#nullable restore
#line 319 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                      }
                                                  }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 321 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  if (Model.IsNeedPackageName && RUCommonFunc.GetFilePathDepth(Model.RepositoryPath, file.ShareFilePath) > 0) 
                                                  {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <li>\r\n                                                        <a href=\"#\" onclick=\"downloadFile2(this, \'div.card\', \'a.filePath\', true)\" title=\"Скачать пакет в архиве\"> Скачать пакет в архиве </a>\r\n                                                    </li>\r\n                                                    <li>\r\n                                                        <a href=\"#\"");
            BeginWriteAttribute("title", "\r\n                                                           title=\"", 32631, "\"", 32757, 7);
            WriteAttributeValue("", 32699, "Изменить", 32699, 8, true);
            WriteAttributeValue(" ", 32707, "имя", 32708, 4, true);
            WriteAttributeValue(" ", 32711, "пакета,", 32712, 8, true);
            WriteAttributeValue(" ", 32719, "текущее", 32720, 8, true);
            WriteAttributeValue(" ", 32727, "имя", 32728, 4, true);
            WriteAttributeValue(" ", 32731, "пакета:", 32732, 8, true);
#nullable restore
#line 328 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue(" ", 32739, file.PackageName, 32740, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                                                           onclick=\"InitRename(this, \'div.card\', \'a.filePath\')\"\r\n                                                           data-bs-toggle=\"modal\" data-bs-target=\"#renamePackage\">\r\n                                                            Переименовать пакет\r\n                                                        </a>\r\n                                                    </li>\r\n");
#nullable restore
#line 333 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                  }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                <li>\r\n");
#nullable restore
#line 335 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                      string deleteMessageFile = "Файл [" + file.Name + "]";
                                                      string removeFile = "false";
                                                      int packageDepth = 0;
                                                      string packageStructureType = RUCommonFunc.GetImutableDir(Model.RepositoryPath, file.ShareFilePath);
                                                      if (file.Type == StorageItemType.AutoupdatePackage)
                                                      {
                                                          packageDepth = 1;
                                                      }
                                                      if (RUCommonFunc.GetFilePathDepth(Model.RepositoryPath, file.ShareFilePath) > packageDepth || packageStructureType == "Distributions")
                                                      {
                                                          deleteMessageFile = $"Пакет [{file.PackageName}] содержащий [{file.Name}]";
                                                          removeFile = "true";
                                                      }
                                                      deleteMessageFile += " будет удален без возможности востановления.";
                                                      

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                        <a href=\"#\"");
            BeginWriteAttribute("onclick", "\r\n                                                           onclick=\"", 34596, "\"", 34729, 8);
            WriteAttributeValue("", 34666, "RemoveFile(this,", 34666, 16, true);
            WriteAttributeValue(" ", 34682, "\'div.row\',", 34683, 11, true);
            WriteAttributeValue(" ", 34693, "\'a.filePath\',", 34694, 14, true);
            WriteAttributeValue(" ", 34707, 
#nullable restore
#line 347 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                                   removeFile

#line default
#line hidden
#nullable disable
            , 34708, 10, false);
            WriteAttributeValue("", 34718, ",", 34718, 1, true);
            WriteAttributeValue(" ", 34719, "\'", 34720, 2, true);
            WriteAttributeValue("", 34721, 
#nullable restore
#line 347 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                                                                                                              JavaScriptEncoder.Default.Encode(deleteMessageFile)

#line default
#line hidden
#nullable disable
            , 34721, 6, false);
            WriteAttributeValue("", 34727, "\')", 34727, 2, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                           style=\"color:red\"");
            BeginWriteAttribute("title", "\r\n                                                           title=\"", 34808, "\"", 34910, 3);
            WriteAttributeValue("", 34876, "Удалить", 34876, 7, true);
            WriteAttributeValue(" ", 34883, "пакет:", 34884, 7, true);
#nullable restore
#line 349 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
WriteAttributeValue(" ", 34890, file.ShareFilePath, 34891, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                            Удалить\r\n                                                        </a>\r\n");
            WriteLiteral("                                                </li>\r\n                                            </ul>\r\n                                        </div>\r\n                                    </div>\r\n                                </div>\r\n                            </div>\r\n                        </td>\r\n                    </tr>\r\n");
#nullable restore
#line 360 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
                ++count;
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("        </table>\r\n");
#nullable restore
#line 362 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
    }
    else
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("        <span style=\"font-size: x-large; color: red;\"> Не удалось получить доступ к репозиторию </span>\r\n");
#nullable restore
#line 365 "D:\_welletec\RepoServiceAlt\5.2\Utilities\Welletec.GARVANEX.RepoUtility\Pages\PartialView\_RepoFileView.cshtml"
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("</div>\r\n\r\n<script>\r\n    $(function () {\r\n        let element = $(\".card-header\");\r\n        let backgr = element.css(\"background-color\");\r\n        element.hover(\r\n            function () {\r\n                $(this).css(\"background-color\", \'#00ccffff\');\r\n            },\r\n            function () {\r\n                $(this).css(\"background-color\", backgr);\r\n            }\r\n        );\r\n    })\r\n</script>");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<global::Welletec.GARVANEX.RepoUtility.Pages.PartialView._RepoFileViewModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
