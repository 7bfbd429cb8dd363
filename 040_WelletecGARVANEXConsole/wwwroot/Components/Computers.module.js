// Module of the computers page: keeps the Shift key state for multi-selection of hosts.
export function addHandlers(username) {
    window.consoleShiftDown = false;
    document.addEventListener('keydown', e => { if (e.key === 'Shift') window.consoleShiftDown = true; });
    document.addEventListener('keyup', e => { if (e.key === 'Shift') window.consoleShiftDown = false; });
}
