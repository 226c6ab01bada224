CREATE TABLE IF NOT EXISTS persone (nome varchar(50), cognome varchar(50), eta integer);
CREATE OR REPLACE PROCEDURE importa_persona(p_nome varchar, p_cognome varchar, p_eta integer)
LANGUAGE sql AS $$ INSERT INTO persone (nome, cognome, eta) VALUES (p_nome, p_cognome, p_eta) $$;
TRUNCATE persone;
