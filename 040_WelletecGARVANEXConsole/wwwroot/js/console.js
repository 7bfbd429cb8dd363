// JavaScript functions the console's components call through IJSRuntime.
window.downloadFileFromStream = async (fileName, streamRef) => {
    const buf = await streamRef.arrayBuffer();
    const url = URL.createObjectURL(new Blob([buf]));
    const a = document.createElement('a');
    a.href = url; a.download = fileName ?? ''; a.click(); a.remove();
    URL.revokeObjectURL(url);
};
window.showTextInNewTab = (text) => { const w = window.open(); if (w) { w.document.write('<pre>' + String(text).replace(/[<&]/g, c => c === '<' ? '&lt;' : '&amp;') + '</pre>'); } };
window.openInNewTab = (url) => window.open(url, '_blank');
window.scrollToEnd = (id) => { const e = document.getElementById(id); if (e) e.scrollTop = e.scrollHeight; };
window.scrollToBottom = window.scrollToEnd;
window.elementFocus = (id) => document.getElementById(id)?.focus();
window.Reload = () => location.reload();
window.GoBack = () => history.back();
window.ScrollTableToRow = (tableId, rowHeight, rowIndex) => { const t = document.getElementById(tableId)?.querySelector('.mud-table-container'); if (t) t.scrollTop = rowHeight * rowIndex; };
window.Table_ScrollIntoView = (tableId, rowId) => document.getElementById(rowId)?.scrollIntoView({ block: 'nearest' });
window.highlightText = (id, text) => { const e = document.getElementById(id); if (e && text) e.innerHTML = e.textContent.split(text).join('<mark>' + text + '</mark>'); };
window.howToFind = (id) => document.getElementById(id)?.scrollIntoView();
window.SetAdornmentTooltip = (id, text) => { const e = document.getElementById(id); if (e) e.title = text; };
window.Clipboard = { Copy: (text) => navigator.clipboard.writeText(text) };
window.get_dragable_window_pos = (id) => { const e = document.getElementById(id); if (!e) return [0, 0]; const r = e.getBoundingClientRect(); return [r.left, r.top]; };
window.dragablejs = { dragable: (id) => { } };
