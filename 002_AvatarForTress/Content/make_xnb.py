#!/usr/bin/env python3
"""Writes the placeholder .xnb files for content of the stand-in types (no art ships with the game).

Each file names a ContentTypeReader in the Stubs assembly; the payload formats are the ones those
readers read (see stubs/). The scene holds no meshes or lights, only the entity groups the game looks
up by name; models are empty, and collision models carry the shape the game reads from Model.Tag.
Usage: make_xnb.py OUTPUT_CONTENT_FOLDER
"""
import math, os, shutil, struct, sys

def string(s):
    data, n, prefix = s.encode('utf-8'), len(s.encode('utf-8')), b''
    while n >= 0x80:
        prefix += bytes([(n & 0x7f) | 0x80]); n >>= 7
    return prefix + bytes([n]) + data

def xnb(path, reader, payload):
    # Header, one type reader, no shared resources, then the object (reader index 1).
    body = bytes([1]) + string(reader + ', Stubs') + struct.pack('<i', 0) + bytes([0, 1]) + payload
    full = os.path.join(out, path + '.xnb')
    os.makedirs(os.path.dirname(full), exist_ok=True)
    with open(full, 'wb') as f:
        f.write(b'XNBd' + bytes([5, 0]) + struct.pack('<I', 10 + len(body)) + body)

def translation(x, y, z):
    return struct.pack('<16f', 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1)

def group(name, points):
    return string(name) + struct.pack('<i', len(points)) + b''.join(
        string('%s%d' % (name, i)) + translation(*p) for i, p in enumerate(points))

def model(path, kind=0, data=b''):
    xnb(path, 'Stubs.Content.PlaceholderModelReader', bytes([kind]) + data)

out = sys.argv[1]

# Spawn points: two team blocks of 8, then 16 more for the free-for-all table, on a ring.
spawns = [(30 * math.cos(i * math.pi / 16), 1, 30 * math.sin(i * math.pi / 16)) for i in range(32)]
jumps = [(10, 0.25, 0), (-10, 0.25, 0), (0, 0.25, 10), (0, 0.25, -10)]
groups = [group('Castillo', [(0, 0, 0)]), group('Fuego', [(0, 0, -45)]), group('jugador', spawns), group('Saltos', jumps)]
xnb('Scenes/Scene', 'SynapseGaming.LightingSystem.Rendering.SceneReader', struct.pack('<i', len(groups)) + b''.join(groups))
xnb('Environment/Environment', 'SynapseGaming.LightingSystem.Rendering.SceneEnvironmentReader', struct.pack('<f', 300))
xnb('Content', 'SynapseGaming.LightingSystem.Core.ContentRepositoryReader', b'')

clips = {'Faint': 2.0, 'Parado': 2.0, 'Correr': 0.8, 'pistolaCaderaAndar': 0.8, 'pistolaCaderaAniApuntar': 0.3,
         'pistolaApuntarDisparo': 0.2, 'pistolaCaderaDisparo': 0.2, 'PistolaRecarga': 1.5, 'riflecaderaandar': 0.8,
         'RifleCaderaAniApuntar': 0.3, 'rifleApuntardisparo': 0.2, 'RifleCaderaDisparo': 0.2, 'riflerecarga': 1.5,
         'CambioArma': 1.0}
for name, seconds in clips.items():
    xnb('Animations/' + name, 'CustomAvatarAnimation.CustomAvatarAnimationDataReader',
        string(name) + struct.pack('<q', int(seconds * 10000000)))

for name in ['skyBox/skyBox', 'pistola', 'RifleB', 'RifleC', 'Gun', 'Sniper', 'Granada1', 'Granada2']:
    model('Models/' + name)
# The castle collision is a flat floor 200 m square at the castle's height.
s = 100
floor = struct.pack('<i', 2) + struct.pack('<18f', -s, 0, -s, -s, 0, s, s, 0, s, -s, 0, -s, s, 0, s, s, 0, -s)
for name in ['CastilloColisionAvatar', 'CastilloColisionArmas']:
    model('ModelsCollision/' + name, 1, floor)
for name in ['granadaCollision', 'granadaCollision2']:
    model('ModelsCollision/' + name, 3, struct.pack('<f', 0.08))

# The content builder keeps one of two names that differ only by case; the game asks for both.
for pair in [('blank', 'Blank'), ('menus/LobbyGun', 'Menus/LobbyGun'), ('Menus/menuA', 'Menus/MenuA'), ('menus/botonB', 'Menus/botonB')]:
    have = [os.path.join(out, p + '.xnb') for p in pair if os.path.exists(os.path.join(out, p + '.xnb'))]
    for p in pair:
        if have and not os.path.exists(os.path.join(out, p + '.xnb')):
            shutil.copyfile(have[0], os.path.join(out, p + '.xnb'))
