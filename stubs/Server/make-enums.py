#!/usr/bin/env python3
# Stands in for the backend's knowledge of the app's enum numbering: rewrites Data/enums.json with the members and
# values of each enum it names, read from Dorladex.Models/src (run again when those enums change).
import collections, json, os, re, sys

here = os.path.dirname(os.path.abspath(__file__))
models = os.path.join(here, '..', '..', 'Dorladex.Models', 'src')
path = os.path.join(here, 'Data', 'enums.json')
table = json.load(open(path), object_pairs_hook=collections.OrderedDict)
named = {'int.MinValue': -2**31, 'Int32.MinValue': -2**31, 'int.MaxValue': 2**31 - 1, 'Int32.MaxValue': 2**31 - 1, 'uint.MaxValue': 2**32 - 1, 'UInt32.MaxValue': 2**32 - 1}

sources = ''
for folder, _, files in os.walk(models):
    for file in files:
        if file.endswith('.cs'):
            sources += open(os.path.join(folder, file), encoding='utf-8-sig').read()
sources = re.sub(r'/\*.*?\*/', '', re.sub(r'//.*', '', sources), flags=re.S)

for name in [n for n in table if n != '_']:
    found = re.search(r'\benum\s+' + name + r'\b[^{]*\{(.*?)\}', sources, re.S)
    if not found:
        sys.exit('Dorladex.Models has no enum ' + name)
    body = found.group(1)
    members, value = collections.OrderedDict(), -1
    for item in (re.sub(r'\[[^\]]*\]', '', x).strip() for x in body.split(',')):
        if not item:
            continue
        key, _, expr = (part.strip() for part in item.partition('='))
        if expr:
            expr = named.get(expr, expr)
            value = expr if isinstance(expr, int) else eval(re.sub(r'\b([A-Za-z_]\w*)\b', lambda m: str(members[m.group(1)]), expr).rstrip('uUlL'))
        else:
            value += 1
        members[key] = value
    table[name] = members

with open(path, 'w') as out:
    out.write('{\n' + ',\n'.join('  ' + json.dumps(k) + ': ' + json.dumps(v) for k, v in table.items()) + '\n}\n')
print('wrote', len(table) - 1, 'enums to', path)
