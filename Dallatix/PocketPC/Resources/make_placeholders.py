#!/usr/bin/env python3
# Writes the placeholder images (ImageMagick `convert`) and one .resx per form listing the keys
# its InitializeComponent loads. Buttons get a plain face with their caption; other pictures a
# blank fill. Run from this folder; the output is committed, so the build needs no ImageMagick.
import os, re, subprocess
SRC = '../../src/Dallatix/'
FONT = '/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf'
# form: (source file, [(image list key range start, size, [(caption, images)])], {picture box: (caption, size)})
FORMS = {
    'frmMainMenu': ('frmMainMenu', [(0, (200, 30), [('New flight', 2), ('Saved flights', 2), ('Reports', 2), ('Help', 2), ('Register', 2), ('Exit', 2)])]),
    'frmSplash': ('frmSplash', [(0, (240, 52), [('REGISTERED', 1), ('UNREGISTERED', 1)]), (2, (77, 30), [('Start', 2)])]),
    'annMsgs': ('annMsgs', []),
    'frmDataGrid': ('frmDataGrid', [(0, (62, 17), [('Delete', 3), ('Edit', 3), ('Menu', 2), ('New', 2), ('Close', 2)]),
                                    (12, (62, 17), [('Delete', 3), ('Edit', 3), ('Menu', 2), ('New', 2)])]),
    'frmDetails': ('frmDetails', [(0, (16, 16), [('<', 1), ('>', 1), ('S', 1), ('X', 1)])]),
    'Form1': ('Form1', [(0, (72, 17), [('Add new', 2), ('Cancel', 2), ('OK', 3)])]),
    'AirportList': ('AirportList', [(0, (62, 17), [('Cancel', 2), ('OK', 3)])]),
    'frmEditAircraft': ('frmEditAircraft', [(0, (90, 17), [('Select', 2), ('Cancel', 2), ('Save', 3)])]),
    'selectACType': ('selectACType', [(0, (72, 17), [('Add', 2), ('Cancel', 2), ('Select', 3)])]),
    'frmModifyACType': ('frmModifyACType', [(0, (62, 17), [('Cancel', 2), ('Save', 3)])]),
    'frmPersonSelect': ('frmPersonSelect', [(0, (74, 17), [('Filter', 2), ('Add', 2), ('Cancel', 2), ('Select', 3)])]),
    'frmPersonModify': ('Personnel.Edit', [(0, (54, 17), [('Cancel', 2), ('Save', 3)])]),
    'frmHelp': ('frmHelp', [(0, (62, 17), [('Menu', 2), ('Options', 2)])]),
    'frmOptions': ('frmOptions', [(0, (113, 17), [('Apply', 2), ('Cancel', 2), ('Clear log', 2)])]),
    'frmRegister': ('frmRegister', [(0, (64, 17), [('Main menu', 2), ('Unlock', 2)])]),
}
STATES = [('#dcdcdc', 'black'), ('#808080', 'white'), ('#f0f0f0', '#a0a0a0')]  # active, pressed, disabled

def png(name, size, caption=None, state=0):
    path = 'img/%s.png' % name
    if not os.path.exists(path):
        w, h = size
        args = ['convert', '-size', '%dx%d' % size, 'xc:' + STATES[state][0]]
        if caption:
            args += ['-fill', 'none', '-stroke', '#404040', '-draw', 'rectangle 0,0 %d,%d' % (w - 1, h - 1), '-stroke', 'none',
                     '-fill', STATES[state][1], '-font', FONT, '-pointsize', str(min(h - 5, 11)), '-gravity', 'center', '-annotate', '+0+0', caption]
        subprocess.check_call(args + ['-strip', '-colors', '16', 'PNG8:' + path])
    return path

def entry(key, path):
    return ('  <data name="%s" type="System.Resources.ResXFileRef, System.Windows.Forms">\n'
            '    <value>%s;System.Drawing.Bitmap, System.Drawing</value>\n  </data>\n' % (key, path))

os.makedirs('img', exist_ok=True)
for form, (src, lists) in FORMS.items():
    text = open(SRC + src + '.cs').read()
    keys = re.findall(r'GetObject\("([^"]+)"\)', text)
    images = {}
    for start, size, buttons in lists:
        i = start
        for caption, count in buttons:
            for state in range(count):
                images['resource' if i == 0 else 'resource%d' % i] = png('%s_%dx%d_%d' % (re.sub(r'\W', '_', caption), size[0], size[1], state), size, caption, state)
                i += 1
    if form == 'frmSplash':  # the Start picture is not a pbButtonAddon; it starts with its active image
        images['pbStart.Image'] = images['resource2']
    out = '<?xml version="1.0" encoding="utf-8"?>\n<root>\n'
    for key in keys:
        if key not in images:
            images[key] = png('blank', (240, 294))
        out += entry(key, images[key])
    open(form + '.resx', 'w').write(out + '</root>\n')
png('arrow_copyValue', (16, 16), '>', 0)
for icon, caption in [('arwlt', '<'), ('arwrt', '>'), ('disk', 'S'), ('oofl', 'X')]:
    subprocess.check_call(['convert', png(icon, (16, 16), caption, 0), icon + '.ico'])
    os.remove('img/%s.png' % icon)
