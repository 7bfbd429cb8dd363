/*
 * Shows a MudBlazor dialog for adding or editing a Soft entry: a description, an uploaded file, a
 * four-part version, notes and, outside production, an update address. OnInitialized fills
 * editedSoft and the four version fields, either from the passed-in entry or from a new one.
 * UploadFiles writes the chosen file under the web root's "download" folder and reads its version
 * back into those fields. Submit then uses SaveAlt to rename the file on disk to match the Alt
 * checkbox. It builds the final version and closes the dialog with editedSoft as the result.
 * FileName, Alt, PrevSoft and the four version fields are state shared by these steps.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.IO;
using MemStrings = Welletec.GARVANEX.Common.StringExtensions;
using static Welletec.GARVANEX.Console.ConsoleCommon.AuxIcons;

namespace Welletec.GARVANEX.Console.Components
{
   
    /// <summary>
    /// The markup is produced by hand in BuildRenderTree, and every field's ValueChanged callback
    /// writes straight into this component's state and then calls Refresh.
    /// </summary>
    public class DownloadSoftDialog : ComponentPlus
    {
        /// <summary>
        /// The enclosing dialog instance that Submit, ValidSubmit and Cancel use to close the
        /// dialog with a result or to cancel it.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; }
        /// <summary>
        /// The entry being edited, or null when the dialog adds a new one; OnInitialized decides
        /// between the two modes from this alone.
        /// </summary>
        [Parameter] public Soft updatedSoft { get; set; }
        [Inject] private IDialogService DialogService { get; set; } = null!;
        [Inject] NavigationManager navigation { get; set; } = default;
        /// <summary>
        /// The displayed file name. It is set from the existing entry or after a successful upload,
        /// and the Submit button stays disabled while FileName.Empty() is true.
        /// </summary>
        private string FileName { get; set; } = string.Empty;
        /// <summary>
        /// True when the dialog creates a new entry. It controls the button caption and whether an
        /// upload that collides with an existing file gets a numbered name.
        /// </summary>
        private bool AddNew { get; set; } = true;
        /// <summary>
        /// State of the Alt Linux checkbox; SaveAlt compares it with the current file name to
        /// decide whether to rename the file.
        /// </summary>
        private bool Alt { get; set; }

        private bool FileUploaded { get; set; }
        /// <summary>
        /// The working copy bound to the form fields and returned as the dialog result.
        /// </summary>
        public Soft editedSoft { get; set; } = null!;
        /// <summary>
        /// Caption of the confirm button, chosen once in OnInitialized.
        /// </summary>
        private string ButtonText { get; set; } 

        /// <summary>
        /// Version parts kept apart from editedSoft.Version so that each numeric field can hold
        /// null; Submit turns any null into 0.
        /// </summary>
        private uint? major;
        private uint? minor;
        private uint? build;
        private uint? revision;
        /// <summary>
        /// Used only through null-conditional calls, so nothing is cleared or displayed while it is
        /// null.
        /// </summary>
        private CustomValidation? validation;

        /// <summary>
        /// Snapshot of the entry as it was after loading or after the last upload. UploadFiles uses
        /// it to find the previous file to delete.
        /// </summary>
        private Soft PrevSoft { get; set; }

        /// <summary>
        /// Sequence numbers are fixed constants for each source position so Blazor can diff
        /// renders. Gaps are harmless, but a number must not be reused or be computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddComponentParameter(1, "Class", "pa-0");
            builder.AddComponentParameter(2, "Style", "width:auto; height:34.375rem;");
            builder.AddAttribute(3, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudGrid>(4);
                content.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(6);
                    grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudStack>(8);
                        item.AddComponentParameter(9, "Row", false);
                        item.AddAttribute(10, "ChildContent", (RenderFragment)(stack =>
                        {
                            stack.OpenComponent<MudTextField<string>>(11);
                            stack.AddComponentParameter(12, "Label", "Наименование");
                            // Shows editedSoft.Description, and the callback below writes edits
                            // straight back to it.
                            stack.AddComponentParameter(13, "Value", editedSoft.Description);
                            stack.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, (string e) =>
                            {
                                editedSoft.Description = e;
                                Refresh();
                            }));
                            stack.AddComponentParameter(15, "Placeholder", "Наименование");
                            stack.CloseComponent();

                            stack.OpenComponent<MudStack>(17);
                            stack.AddComponentParameter(18, "Row", true);
                            stack.AddComponentParameter(19, "Class", "align-items: end;");
                            stack.AddAttribute(20, "ChildContent", (RenderFragment)(fileRow =>
                            {
                                // Read-only, so the file name can change only through an upload or
                                // the loaded entry, even though a ValueChanged callback is wired.
                                fileRow.OpenComponent<MudTextField<string>>(21);
                                fileRow.AddComponentParameter(22, "Label", "Файл");
                                fileRow.AddComponentParameter(23, "Value", FileName);
                                fileRow.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, (string e) =>
                                {
                                    FileName = e;
                                    Refresh();
                                }));
                                fileRow.AddComponentParameter(25, "Placeholder", "Файл");
                                fileRow.AddComponentParameter(26, "ReadOnly", true);
                                fileRow.AddComponentParameter(27, "Adornment", Adornment.End);
                                // The Alt Linux icon shows as an end adornment only while the
                                // checkbox is ticked.
                                fileRow.AddComponentParameter(28, "AdornmentIcon", Alt ? AltLinux : "");
                                fileRow.CloseComponent();
                                // The Alt Linux checkbox appears only when the displayed name ends
                                // in ".rpm", compared case-insensitively; "pkg.RPM" also
                                // qualifies.
                                if (FileName.EndsWith(".rpm", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    fileRow.OpenComponent<MudCheckBox<bool>>(29);
                                    fileRow.AddComponentParameter(30, "Class", "pt-4");
                                    fileRow.AddComponentParameter(31, "Value", Alt);
                                    fileRow.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool e) => AltChanged(e)));
                                    fileRow.AddAttribute(33, "ChildContent", (RenderFragment)(label =>
                                    {
                                        label.AddContent(34, "Alt Linux");
                                    }));
                                    fileRow.CloseComponent();
                                }
                                fileRow.OpenComponent<MudFileUpload<IBrowserFile>>(35);
                                fileRow.AddComponentParameter(36, "Class", "");
                                // Every file the user picks goes to UploadFiles, which writes it
                                // to disk at once, before the dialog is confirmed.
                                fileRow.AddComponentParameter(37, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, (IBrowserFile e) => UploadFiles(e)));
                                fileRow.AddAttribute(38, "ActivatorContent", (RenderFragment)(activator =>
                                {
                                    activator.OpenComponent<MudTooltip>(39);
                                    activator.AddComponentParameter(40, "Text", "Выбрать файл");
                                    activator.AddAttribute(41, "ChildContent", (RenderFragment)(tooltip =>
                                    {
                                        tooltip.OpenComponent<MudFab>(42);
                                        tooltip.AddComponentParameter(43, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14 2H6c-1.1 0-1.99.9-1.99 2L4 20c0 1.1.89 2 1.99 2H18c1.1 0 2-.9 2-2V8l-6-6zm4 18H6V4h7v5h5v11zM8 15.01l1.41 1.41L11 14.84V19h2v-4.16l1.59 1.59L16 15.01 12.01 11z\"/>");
                                        // Rendered as a label element so that it acts as the
                                        // clickable activator of the surrounding file upload.
                                        tooltip.AddComponentParameter(44, "HtmlTag", "label");
                                        tooltip.AddComponentParameter(45, "Color", Color.Info);
                                        tooltip.AddComponentParameter(46, "DropShadow", false);
                                        tooltip.AddComponentParameter(47, "Size", Size.Small);
                                        tooltip.AddComponentParameter(48, "Style", "text-transform: none;");
                                        tooltip.AddComponentParameter(49, "Class", "align-self-end");
                                        tooltip.CloseComponent();
                                    }));
                                    activator.CloseComponent();
                                }));
                                fileRow.CloseComponent();
                            }));
                            stack.CloseComponent();

                            stack.OpenComponent<MudItem>(51);
                            stack.AddComponentParameter(52, "Class", "align-self-start");
                            stack.AddAttribute(53, "ChildContent", (RenderFragment)(versionItem =>
                            {
                                versionItem.OpenComponent<MudStack>(54);
                                versionItem.AddComponentParameter(55, "Row", true);
                                versionItem.AddComponentParameter(56, "Style", "height:36px;align-items:center; gap:8px!important;");
                                versionItem.AddAttribute(57, "ChildContent", (RenderFragment)(versionRow =>
                                {
                                    versionRow.OpenComponent<MudText>(58);
                                    versionRow.AddComponentParameter(59, "Style", "width:fit-content;text-align:center;");
                                    versionRow.AddComponentParameter(60, "class", "pr-5");
                                    versionRow.AddComponentParameter(61, "Typo", Typo.subtitle1);
                                    versionRow.AddAttribute(62, "ChildContent", (RenderFragment)(text =>
                                    {
                                        text.AddMarkupContent(63, "Версия");
                                    }));
                                    versionRow.CloseComponent();

                                    // Each of the four version fields is limited to 0–1000 by Min
                                    // and Max and stores its value in its own nullable field.
                                    versionRow.OpenComponent<MudNumericField<uint?>>(65);
                                    versionRow.AddComponentParameter(66, "Value", major);
                                    versionRow.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<uint?>(this, (uint? e) =>
                                    {
                                        major = e;
                                        Refresh();
                                    }));
                                    versionRow.AddComponentParameter(68, "Label", "Major");
                                    versionRow.AddComponentParameter(69, "Variant", Variant.Outlined);
                                    versionRow.AddComponentParameter(70, "Min", (uint?)0u);
                                    versionRow.AddComponentParameter(71, "Max", (uint?)1000u);
                                    versionRow.AddComponentParameter(72, "Style", "width:6rem;");
                                    versionRow.AddComponentParameter(73, "Class", "input-custom ml-0");
                                    versionRow.AddComponentParameter(74, "Margin", Margin.Dense);
                                    versionRow.CloseComponent();

                                    versionRow.OpenComponent<MudText>(76);
                                    versionRow.AddComponentParameter(77, "Style", "width:fit-content;max-width:0.625rem;text-align:center;");
                                    versionRow.AddComponentParameter(78, "Class", "mt-4");
                                    versionRow.AddAttribute(79, "ChildContent", (RenderFragment)(text =>
                                    {
                                        text.AddContent(80, ".");
                                    }));
                                    versionRow.CloseComponent();

                                    versionRow.OpenComponent<MudNumericField<uint?>>(82);
                                    versionRow.AddComponentParameter(83, "Value", minor);
                                    versionRow.AddComponentParameter(84, "ValueChanged", EventCallback.Factory.Create<uint?>(this, (uint? e) =>
                                    {
                                        minor = e;
                                        Refresh();
                                    }));
                                    versionRow.AddComponentParameter(85, "Label", "Minor");
                                    versionRow.AddComponentParameter(86, "Variant", Variant.Outlined);
                                    versionRow.AddComponentParameter(87, "Min", (uint?)0u);
                                    versionRow.AddComponentParameter(88, "Max", (uint?)1000u);
                                    versionRow.AddComponentParameter(89, "Style", "width:6rem;");
                                    versionRow.AddComponentParameter(90, "Class", "input-custom ml-0");
                                    versionRow.AddComponentParameter(91, "Margin", Margin.Dense);
                                    versionRow.CloseComponent();

                                    versionRow.OpenComponent<MudText>(93);
                                    versionRow.AddComponentParameter(94, "Style", "width:fit-content;max-width:0.625rem;text-align:center;");
                                    versionRow.AddComponentParameter(95, "Class", "mt-4");
                                    versionRow.AddAttribute(96, "ChildContent", (RenderFragment)(text =>
                                    {
                                        text.AddContent(97, ".");
                                    }));
                                    versionRow.CloseComponent();

                                    versionRow.OpenComponent<MudNumericField<uint?>>(99);
                                    versionRow.AddComponentParameter(100, "Value", build);
                                    versionRow.AddComponentParameter(101, "ValueChanged", EventCallback.Factory.Create<uint?>(this, (uint? e) =>
                                    {
                                        build = e;
                                        Refresh();
                                    }));
                                    versionRow.AddComponentParameter(102, "Label", "Build");
                                    versionRow.AddComponentParameter(103, "Variant", Variant.Outlined);
                                    versionRow.AddComponentParameter(104, "Min", (uint?)0u);
                                    versionRow.AddComponentParameter(105, "Max", (uint?)1000u);
                                    versionRow.AddComponentParameter(106, "Style", "width:6rem;");
                                    versionRow.AddComponentParameter(107, "Class", "input-custom ml-0");
                                    versionRow.AddComponentParameter(108, "Margin", Margin.Dense);
                                    versionRow.CloseComponent();

                                    versionRow.OpenComponent<MudText>(110);
                                    versionRow.AddComponentParameter(111, "Style", "width:fit-content;max-width:0.625rem;text-align:center;");
                                    versionRow.AddComponentParameter(112, "Class", "mt-4");
                                    versionRow.AddAttribute(113, "ChildContent", (RenderFragment)(text =>
                                    {
                                        text.AddContent(114, ".");
                                    }));
                                    versionRow.CloseComponent();

                                    versionRow.OpenComponent<MudNumericField<uint?>>(116);
                                    versionRow.AddComponentParameter(117, "Value", revision);
                                    versionRow.AddComponentParameter(118, "ValueChanged", EventCallback.Factory.Create<uint?>(this, (uint? e) =>
                                    {
                                        revision = e;
                                        Refresh();
                                    }));
                                    versionRow.AddComponentParameter(119, "Label", "Revision");
                                    versionRow.AddComponentParameter(120, "Variant", Variant.Outlined);
                                    versionRow.AddComponentParameter(121, "Min", (uint?)0u);
                                    versionRow.AddComponentParameter(122, "Max", (uint?)1000u);
                                    versionRow.AddComponentParameter(123, "Style", "width:7rem;");
                                    versionRow.AddComponentParameter(124, "Class", "input-custom ml-0");
                                    versionRow.AddComponentParameter(125, "Margin", Margin.Dense);
                                    versionRow.CloseComponent();
                                }));
                                versionItem.CloseComponent();
                            }));
                            stack.CloseComponent();

                            stack.OpenComponent<MudTextField<string>>(127);
                            stack.AddComponentParameter(128, "Label", "Примечание");
                            stack.AddComponentParameter(129, "Value", editedSoft.Notes);
                            stack.AddComponentParameter(130, "ValueChanged", EventCallback.Factory.Create<string>(this, (string e) =>
                            {
                                editedSoft.Notes = e;
                                Refresh();
                            }));
                            stack.AddComponentParameter(131, "Placeholder", "Примечание");
                            stack.CloseComponent();
                            // The update-address field is rendered only when
                            // workSpace.NoProduction is true. Otherwise editedSoft.UpdateAddress
                            // keeps whatever it was loaded with.
                            if (workSpace.NoProduction)
                            {
                                stack.OpenComponent<MudTextField<string>>(132);
                                stack.AddComponentParameter(133, "Label", "Адрес обновлений");
                                stack.AddComponentParameter(134, "Value", editedSoft.UpdateAddress);
                                stack.AddComponentParameter(135, "ValueChanged", EventCallback.Factory.Create<string>(this, (string e) =>
                                {
                                    editedSoft.UpdateAddress = e;
                                    Refresh();
                                }));
                                stack.AddComponentParameter(136, "Placeholder", "Адрес обновлений");
                                stack.CloseComponent();
                            }
                        }));
                        item.CloseComponent();

                        item.OpenComponent<MudDivider>(138);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(139, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(140);
                actions.AddComponentParameter(141, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actions.AddAttribute(142, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddMarkupContent(143, "Отмена");
                }));
                actions.CloseComponent();

                actions.OpenComponent<MudButton>(145);
                actions.AddComponentParameter(146, "Class", "ml-5");
                actions.AddComponentParameter(147, "Variant", Variant.Outlined);
                actions.AddComponentParameter(148, "Color", Color.Info);
                actions.AddComponentParameter(149, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                // Guards the button in the same way that Submit guards the data, by checking
                // FileName.Empty().
                actions.AddComponentParameter(150, "Disabled", FileName.Empty());
                actions.AddAttribute(151, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(152, ButtonText);
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
       
        /// <summary>
        /// Runs once before the first render. It fixes the add or edit mode, the caption and the
        /// initial field values from updatedSoft.
        /// </summary>
        protected override void OnInitialized()
        {
            // The mode is fixed here for the life of the dialog. A later upload does not change
            // it, so the numbered-name logic in UploadFiles applies only to new entries.
            AddNew = updatedSoft == null;
            ButtonText = AddNew ? "Добавить" : "Сохранить";
            if (updatedSoft == null)
            {
                editedSoft = new Soft();
            }
            else
            {
                // The form is bound to a new Soft filled by Copy, not to updatedSoft itself, so
                // the caller's object is not the one the fields edit.
                editedSoft = new Soft();
                editedSoft.Copy(updatedSoft);
                FileName = editedSoft.FileNameView;
                Alt = editedSoft.Alt;
                // Takes a separate snapshot so that later edits to editedSoft do not change
                // PrevSoft.
                PrevSoft = new Soft(editedSoft);
            }
            major = (uint?)editedSoft.Version?.Major;
            minor = (uint?)editedSoft.Version?.Minor;
            // A negative Build or Revision is shown as an empty field. For example, a Build of -1
            // becomes null, and Submit later stores it as 0. Major and Minor are cast as they are.
            build = editedSoft.Version?.Build >= 0 ? (uint?)editedSoft.Version.Build : null;
            revision = editedSoft.Version?.Revision >= 0 ? (uint?)editedSoft.Version.Revision : null;
            base.OnInitialized();
        }

        /// <summary>
        /// Only records the checkbox state. The file on disk is renamed later, by SaveAlt during
        /// Submit.
        /// </summary>
        private void AltChanged(bool alt)
        {
            Alt = alt;
            Refresh();
        }

        /// <summary>
        /// Renames the uploaded file so that its name agrees with the Alt flag. It returns true
        /// when no rename is needed or the move succeeds, and false after reporting a failure.
        /// </summary>
        private bool SaveAlt()
        {
            var webRootPath = Path.Combine(CommonData.WebRootPath, "download");
            var fileName = editedSoft.FileName;
            // The full disk path is built from editedSoft.FullRelativeName, while only
            // editedSoft.FileName is rewritten after a move. The two must describe the same file
            // for the move to find it.
            var fileNamePath = Path.Combine(webRootPath, editedSoft.FullRelativeName);
            string newPath;
            if (Alt)
            {
                // Nothing to do when the flag and the current name already agree, in either
                // direction.
                if (editedSoft.FileName.Alt())
                    return true;

                // The same conversion is applied to the full path and to the bare name, so the
                // stored name stays in step with the file on disk.
                newPath = fileNamePath.RpmToAlt();
                fileName = fileName.RpmToAlt();
            }
            else
            {
                if (!editedSoft.FileName.Alt())
                    return true;

                newPath = fileNamePath.AltToRpm();
                fileName = fileName.AltToRpm();
            }
            try
            {
                // editedSoft.FileName is updated only after the move succeeds, so a failed move
                // leaves the entry pointing at the file that still exists.
                File.Move(fileNamePath, newPath);
                editedSoft.FileName = fileName;
                return true;
            }
            catch (Exception e)
            {
                Snackbar.Add("Ошибка: " + e.Message, Severity.Error);
                // On failure the checkbox flips back so that it matches the unchanged file name
                // again, and Submit keeps the dialog open.
                Alt = !Alt;
                Refresh();
            }
            return false;
        }

        /// <summary>
        /// Writes the picked file to disk, picks a unique name when adding, and then updates
        /// editedSoft, FileName, the version fields, Alt and PrevSoft from the stored file. Every
        /// failure is reported through Snackbar rather than thrown.
        /// </summary>
        private async void UploadFiles(IBrowserFile file)
        {
            // 512 × 1024 × 1024 = 536,870,912 bytes. The same limit is passed to OpenReadStream
            // below, so the pre-check and the stream agree.
            long maxUploadFileSize = 512 * 1024 * 1024;
            if (file.Size > maxUploadFileSize)
            {
                Snackbar.Add($"Размер файла превышает максимально допустимое значение (512 Мб)", Severity.Error);
                return;
            }
            var downloadFolder = Path.Combine(CommonData.WebRootPath, "download");
            // Path.GetFileName drops any directory part of the browser-supplied name. The check
            // below rejects empty, "." and ".." names and any with invalid file-name characters.
            var fileName = Path.GetFileName(file.Name);
            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == ".." || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                Snackbar.Add("Не удается загрузить файл", Severity.Error);
                return;
            }
            // A null RelativePath falls back to "", so the file then lands directly in the
            // download folder.
            var path = Path.Combine(downloadFolder, editedSoft.RelativePath ?? "", fileName);
            string errMsg = string.Empty;

            // In edit mode an existing file of the same name is overwritten by FileMode.Create
            // instead of being renamed.
            if (AddNew)
            { //Если попытаться записать файл в файл с таким же именем, он будет заблокирован для записи
                if (File.Exists(path))
                {
                    //Если файл на сервере существует, то добавляем к имени файла _1, _2...
                    int idx = 0;
                    string clearFileName = Path.GetFileNameWithoutExtension(fileName);
                    string ext = Path.GetExtension(fileName);
                    do
                    {
                        // The suffix counts up until a free name is found. For example, "tool.rpm"
                        // becomes "tool_1.rpm", or "tool_2.rpm" if that name is taken too; the
                        // extension is kept.
                        path = Path.Combine(downloadFolder, editedSoft.RelativePath ?? "", $"{clearFileName}_{++idx}{ext}");
                    } while (File.Exists(path));
                    fileName = Path.GetFileName(path);
                }
            }

            try
            {
                // FileMode.Create truncates an existing file. The stream is disposed by the await
                // using before File.Exists and FileInfo read the result.
                FileStream fs = new FileStream(path, FileMode.Create);
                await using (fs)
                {
                    try
                    {
                        // A copy error is kept in errMsg instead of being thrown, so the file
                        // stream is still closed and the failure is reported with the message
                        // below.
                        await file.OpenReadStream(maxUploadFileSize).CopyToAsync(fs);
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                    }
                }
                // The path is checked again after writing. A failed copy or a missing file is
                // reported, and the entry keeps its previous name and version.
                if (!string.IsNullOrEmpty(errMsg) || !File.Exists(path))
                {
                    Snackbar.Add("Не удается загрузить файл" + (string.IsNullOrEmpty(errMsg) ? "" : ": " + errMsg), Severity.Error);
                    Refresh();
                    return;
                }
                else
                {
                    FileInfo? fileInfo = new FileInfo(path);
                    if (fileInfo != null)
                    {
                        if (PrevSoft != null)
                        {
                            // The previous file is deleted only when its name differs from the new
                            // one and PrevSoft.Saved is false. A delete failure is ignored, so a
                            // leftover file never blocks the upload.
                            if (PrevSoft.FileName != fileName && !PrevSoft.Saved)
                            {
                                var filePath = Path.Combine(CommonData.WebRootPath, "download", PrevSoft.FullRelativeName);
                                try
                                {
                                    File.Delete(filePath);
                                }
                                catch { }
                            }
                        }
                        // editedSoft.FileName keeps the name as stored on disk, while FileName may
                        // be rewritten below for display.
                        editedSoft.FileName = fileName;
                        FileName = fileName;
                        var version = fileInfo.Version().Item2;
                        // The version comes from Item2 of the file's Version() result. When that
                        // is not a Version, editedSoft.Version becomes null and all four fields
                        // become empty.
                        editedSoft.Version = fileInfo.Version().Item2 is Version v ? new VersionInfo(v) : null;
                        major = (uint?)editedSoft.Version?.Major;
                        minor = (uint?)editedSoft.Version?.Minor;
                        build = editedSoft.Version?.Build >= 0 ? (uint?)editedSoft.Version.Build : null;
                        revision = editedSoft.Version?.Revision >= 0 ? (uint?)editedSoft.Version.Revision : null;
                        // The new snapshot makes this upload the "previous" file, so a further
                        // upload before saving deletes it.
                        PrevSoft = new Soft(editedSoft);
                    }
                }
                // An uploaded name that Alt() accepts ticks the checkbox and is shown in its
                // AltToRpm form. editedSoft.FileName keeps the stored form, so SaveAlt sees no
                // need to rename unless the box is unticked.
                if( fileName.Alt() )
                { 
                    Alt = true;
                    FileName = fileName.AltToRpm();
                }
                else
                    Alt = false;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                Snackbar.Add("Не удается загрузить файл: " + e.Message, Severity.Error);
            }
            Refresh();
        }

        /// <summary>
        /// Confirms the dialog. When FileName is empty it displays a validation error. Otherwise it
        /// renames through SaveAlt, builds the version and closes with editedSoft.
        /// </summary>
        private void Submit()
        {
            // Errors from the previous attempt are cleared first, so only this attempt's errors
            // are displayed.
            validation?.ClearErrors();
            Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();          
            if (FileName.Empty())
            {
                errors.Add(nameof(editedSoft), new List<string>() { "Неверные данные", "Имя файла не может быть пустым" });
            }
            else
            {
                // When SaveAlt fails it has already shown its own message. Execution then falls
                // through with an empty error dictionary, and the dialog stays open.
                if (SaveAlt())
                {
                    // Missing parts become 0. For example, major 2, minor 1, build null and
                    // revision null give the version 2.1.0.0. The uint-to-int casts hold because
                    // the fields allow at most 1000.
                    editedSoft.Version = new((int)(major ?? 0), (int)(minor ?? 0), (int)(build ?? 0), (int)(revision ?? 0));
                    Refresh();
                    // The caller receives editedSoft through DialogResult.Ok, and updatedSoft is
                    // not changed here.
                    MudDialog.Close(DialogResult.Ok(editedSoft));
                    return;
                }
            }
            validation?.DisplayErrors(errors);
        }

        /// <summary>
        /// Closes with editedSoft as it is, without the empty-name check, the SaveAlt rename or the
        /// version rebuild that Submit performs.
        /// </summary>
        private void ValidSubmit()
        {
            Refresh();
            MudDialog.Close(DialogResult.Ok(editedSoft));
        }

       
        /// <summary>
        /// Cancels the dialog without returning editedSoft.
        /// </summary>
        private void Cancel()
        {
            Refresh();
            MudDialog.Cancel();
        }

    }
}
