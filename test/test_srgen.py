import os, re, subprocess, time, zlib


def test_fills_queue():
    server = subprocess.Popen(['python3', 'stubs/srg.py', 'stubs/jobs.json', '8081'])
    time.sleep(1)
    env = dict(os.environ, http_proxy='http://localhost:8081')
    srgen = subprocess.Popen(['mono', 'src/srgen/bin/Release/net48/srgen.exe'], env=env, stdout=subprocess.PIPE, text=True)
    done = 'NULL\n' in srgen.stdout
    srgen.kill()
    server.kill()
    assert done
    pdf = {}
    for n in 'r1', 'r2':
        data = open(f'/var/www/formfill.example/results/{n}.pdf', 'rb').read()
        pdf[n] = data + b''.join(zlib.decompress(s) for s in re.findall(rb'stream\r?\n(.*?)endstream', data, re.S))
    assert b'(Ada)' in pdf['r1'] and b'(Paris)' in pdf['r1']
    assert b'(Bob)' in pdf['r2'] and b'/T(city)' in pdf['r2']
